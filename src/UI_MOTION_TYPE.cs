/*
 * UI motion kinds BLADE 0 through GROVE 4, then COMMON1 5 and COMMON2 6.
 */
using UnityEngine;

public enum UI_MOTION_TYPE
{
    BLADE,
    HAMMER,
    LANCE,
    ROD,
    GROVE,
    COMMON1,
    COMMON2,
}
