/*
 * Extends IGUIMenu with battle info, yes and no actions, and confirm text.
 */
using UnityEngine;

public interface IContinueRetireDialog : IGUIMenu
{
    void SetBattleInfo(UserBattleModel battleModel);
    void SetDelegates( System.Action onYesSeledted, System.Action onNoSelected );

    string ConfirmText { get; set; }
}
