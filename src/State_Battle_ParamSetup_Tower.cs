/*
 * Tower battles reuse the base parameter setup state without any changes.
 */
using UnityEngine;

public class State_Battle_ParamSetup_Tower : State_Battle_ParamSetup
{
}
