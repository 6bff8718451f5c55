/*
 * Asset for one battle phase: the main monster, difficulty and number that ParameterIndex matches
 * on, plus the monster level, monster list, player start spots and instruction text.
 */
using UnityEngine;
using System.Collections.Generic;

public class PhaseParameter : ScriptableObject
{
    #region Const Variables
    #endregion

    #region Public Variables
    public int Difficulty;
    public CHARA_TYPE MainMonster = CHARA_TYPE.SLIME;
    public int No;
    public int MonsterLevel;
    public List<Character> MonsterList;
    public LocationParameter[] PlayerLocation;
    public string InstructMessages;
    #endregion

    #region Private Functions
    #endregion

    #region Public Functions
    #endregion
}
