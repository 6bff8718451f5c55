using UnityEngine;
using System;

[Flags]
public enum EQUIPMENT_SORT_TYPE
{
    NONE = 0,

    ATK = 1,        // 공격력
    DEF = 2,        // 방어력
    HP = 3,         // 체력
    LEVEL = 4,      // 레벨
    PRICE = 5,      // 가격
    RARITY = 6,     // 희귀도
    GENDER = 7,     // 성별
    COST = 8,       // 강화재료

    /// <summary>
    /// MAX comes one past COST, at 9, so it can bound a loop over the sort keys.
    /// </summary>
    MAX,
}
