using UnityEngine;

public enum EQUIPMENT_TYPE
{
    /// <summary>
    /// UNKNOWN is zero, so an unset field means no kind; the real kinds follow as 1 to 4.
    /// </summary>
    UNKNOWN = 0,
    WEAPON,         // 무기
    HEAD,           // 방어구 - 머리
    BODY,           // 방어구 - 몸
    ACCESSORY,      // 방어구 - 장신구
}
