/*
 * Two choices, CHANGE_FROM at 0 and CHANGE_TO at 1.
 */
using UnityEngine;

public enum MOTION_CHANGE_TYPE
{
    CHANGE_FROM,
    CHANGE_TO,
}
