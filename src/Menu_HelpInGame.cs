/*
 * Shows the in-battle help window through GUIManager and reports through OnForward when the player
 * moves past it. OnForward fires at most once per assignment: the window's own callback and a tap
 * both clear it right after calling it.
 */
using System;
using UnityEngine;

public class Menu_HelpInGame : EX2D_GUIController
{
    public Action OnForward;

    public void Open(UICharaFace.FACE_TYPE face, int questId, string helpImagePath)
    {
        Open();

        GUIManager.I.DispBattleHelp(true, face, questId, helpImagePath, () =>
        {
            if (OnForward != null)
            {
                OnForward();
                OnForward = null;
            }
        });
    }

    public void Open(UICharaFace.FACE_TYPE face, BattleTutorialModel battleTutorial)
    {
        Open();

        // Tutorial help passes int.MaxValue as the quest id and no image path, with the tutorial
        // model as the last argument.
        GUIManager.I.DispBattleHelp(true, face, int.MaxValue, string.Empty, () =>
        {
            if (OnForward != null)
            {
                OnForward();
                OnForward = null;
            }
        }, true, battleTutorial);
    }

    protected override void OnUpdateSub()
    {
        if (GetState() == EX2D_GUIController.State.Opened)
        {
            // GetMouseButton reports a held button, so this check runs on every frame while the
            // button is pressed. Input is ignored while the window is talking. Remaining messages
            // advance with a click sound, and once no messages remain and the image has loaded,
            // OnForward fires.
            if (Input.GetMouseButton(0) || Input.touches.Length > 0)
            {
                if (GUIManager.I.BattleHelpWindow.Messages.Count == 0 &&
                    GUIManager.I.BattleHelpWindow.helpImageLoaded && !IsTalking)
                {
                    if (OnForward != null && !IsTalking)
                    {
                        OnForward();
                        OnForward = null;
                    }
                }
                else if (!IsTalking)
                {
                    GUIManager.I.BattleHelpWindow.Talk();
                    Sounds.I.PlayUISE(Sounds.I.UISE.Click);
                }
            }
        }
    }

    public override void OnClosed()
    {
        GUIManager.I.DispBattleHelp(false, UICharaFace.FACE_TYPE.BORIS_NORMAL, -1, string.Empty, null);
        // Cleared so that the next open waits for its own image to load.
        GUIManager.I.BattleHelpWindow.helpImageLoaded = false;
        base.OnClosed();
    }

    private bool IsTalking
    {
        get { return GUIManager.I.BattleHelpWindow.IsTalking; }
    }
}
