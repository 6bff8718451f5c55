/*
 * Status icon indexes 0 to 8, ATK through SKILLLEVEL; NONE is 99.
 */
using UnityEngine;

public enum StatusIconIndex
{
    ATK = 0,
    DEF,
    HP,
    LEVEL,
    COST,
    SKILL,
    PRICE,
    AWAKE,
    SKILLLEVEL,
    NONE = 99, // Noneアイコンの番号
}
