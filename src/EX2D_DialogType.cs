/*
 * Names dialog kinds numbered from YESNO at zero, and NONE, listed last, equals ten.
 */
using UnityEngine;

public enum EX2D_DialogType
{
    YESNO = 0,
    OK,
    INPUT,
    CRYSTAL,
    BOX_EXTEND,
    INPUT_YESNO,
    AGE_INPUT,
    SELECT,
    OK_REWARD,
    RECOVER_TICKET,

    NONE,
}
