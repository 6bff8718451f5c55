/*
 * Applies a status link skill to one character. With isCure set, it first restores the character
 * by the skill's Power through PercentRecover, then passes each entry of the Status list to
 * ChangeStatus.
 */
using UnityEngine;

/// <summary>
/// ステータスを変化させるユーティリティ
/// </summary>
public static class StatusChangeUtil
{
    /// <summary>
    /// ステータス変化実行処理
    /// </summary>
    public static void Execute(CharacterBase chara, StatusLinkSkillParameter parameter, bool isCure, bool isEnhancement)
    {
        if (isCure)
        {
            chara.Status.PercentRecover(parameter.Power, true);
        }

        // A null Status list throws here, after any recovery has already been applied.
        foreach (var p in parameter.Status)
        {
            ChangeStatus(chara, parameter, p, isCure, isEnhancement);
        }
    }


    /// <summary>
    /// ステータスを変化させる
    /// </summary>
    private static void ChangeStatus(CharacterBase chara, LinkSkillParameter parameter, StatusAttributes status, bool isCure, bool isEnhancement)
    {
        switch (status)
        {
            case StatusAttributes.None:
            case StatusAttributes.Fire:
            case StatusAttributes.Thunder:
            case StatusAttributes.Ice:
            case StatusAttributes.Wind:
            case StatusAttributes.Shine:
            case StatusAttributes.Dark:
            case StatusAttributes.Atk:
            case StatusAttributes.Def:
            case StatusAttributes.Move:
            case StatusAttributes.Quick:
            case StatusAttributes.Poison:
            case StatusAttributes.Freeze:
            case StatusAttributes.Stone:
                break;
        }
    }
}
