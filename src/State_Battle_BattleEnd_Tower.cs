/*
 * Runs the end of a battle in the tower event mode. Results and continues go to tower endpoints.
 * After a cleared stage that is not the final one, the next stage's setup is saved and the current
 * battle save is cleared. The result screen then offers to proceed, or at boss stages to take a
 * break. Proceeding requests the next tower battle under a one-shot lock, then fades out while
 * that battle's assets download. Reviving reorders the party so that rescuers in the front rings
 * give their places to other players.
 */
using System.Linq;
using UnityEngine;

public class State_Battle_BattleEnd_Tower : State_Battle_BattleEnd
{
    /// <summary>
    /// Set when a next-stage request starts and cleared only when it fails, so repeated forward
    /// presses send a single request.
    /// </summary>
    private bool m_QuestStartLock;

    protected override string RequestUrlForContinue
    {
        get
        {
            return "/eventtower/continue";
        }
    }

    protected override string RequestUrlForResult
    {
        get
        {
            return "/eventtower/result";
        }
    }

    protected override string ResultUIForwardButtonString
    {
        get
        {
            if (Singleton<DataTransferManager>.I.QuestInfo.IsFinalQuest)
            {
                return "OK";
            }

            return "Proceed";
        }
    }

    protected override string ResultUINoButtonString
    {
        get
        {
            // The break option is offered only at a boss stage of a quest that is not the final
            // one.
            if (Singleton<DataTransferManager>.I.QuestInfo.IsBossStage && !Singleton<DataTransferManager>.I.QuestInfo.IsFinalQuest)
            {
                return "Take a break";
            }
            return string.Empty;
        }
    }

    protected override void OnResultUIForwardButtonPressed()
    {
        // On the final quest, forward only fades out; otherwise it starts the next stage.
        if (Singleton<DataTransferManager>.I.QuestInfo.IsFinalQuest)
        {
            FadeOut(false, null);
        }
        else
        {
            GoNextBattle();
        }
    }

    protected override void OnResultUINoButtonPressed()
    {
        Dialog.Open("Scale", GameString.GetString(Message.Common_msg.EVENTTOWER_RESULT_TAKEABREAK_DIALOG), EX2D_DialogType.YESNO, delegate(EX2D_DialogButtonType btn)
        {
            // Both YES and OK count as accepting. Taking a break fades out, wipes both save flags
            // and drops the initial info that would otherwise be copied into the next stage's
            // save.
            if ((btn == EX2D_DialogButtonType.YES) || (btn == EX2D_DialogButtonType.OK))
            {
                FadeOut(false, null);
                Owner.ClearBattleSaveData(true, true);
                Singleton<DataTransferManager>.I.InitialInfo = null;
            }
        }, null);
    }

    protected override void OnResultRequestFinished(QuestResultModel result)
    {
        if (result.IsError())
        {
            return;
        }

        // An error, or the final quest, leaves save data untouched, since there is no next stage
        // to prepare.
        if (Singleton<DataTransferManager>.I.QuestInfo.IsFinalQuest)
        {
            return;
        }

        // A stage that was not cleared ends the run, so all battle save data is cleared and
        // nothing is carried forward.
        if (!Singleton<SceneManager>.I.m_IsCleared)
        {
            Owner.ClearBattleSaveData(true, true);
            return;
        }

        // Stage object status is stored before the next-stage save is built, so it carries into
        // the next battle.
        Owner.SaveStageObejctStatusForNextBattle();

        var nextStageId = m_QuestResult.nextStageId.ToString();

        var qi = new QuestInfo(nextStageId, Singleton<DataTransferManager>.I.QuestInfo.PartnerId, true);

        var save = new CheckBattleExistSaveModel(qi);
        save.EventToken = Owner.BattleData.EventToken;
        save.Deck = Singleton<DataTransferManager>.I.BattleData.deck;
        save.QuestInfo = qi;
        save.TutorialFlag = Singleton<DataTransferManager>.I.BattleData.tutorialFlag;
        save.InitialInfo = Singleton<DataTransferManager>.I.InitialInfo;

        // The next stage's quest, token, deck, tutorial flag and initial info are written under
        // the battle-exist key before the current battle's save is cleared.
        SerializeHelper.Serialize<CheckBattleExistSaveModel>(SerializeHelper.CHECK_BATTLE_EXIST_SAVE_DATA, save);

        Owner.ClearBattleSaveData(true, false);
    }

    protected override IContinueRetireDialog GetContinueDialog()
    {
        // The area-point dialog is used only when both the continuous point and the continuous
        // reward exist.
        if (Singleton<DataTransferManager>.I.BattleData.continuousPoint == null || Singleton<DataTransferManager>.I.BattleData.continuousReward == null)
        {
            return GUIManager.GetMenu<Menu_ContinueDialog>(false);
        }
        return GUIManager.GetMenu<Menu_AreaPointContinueDialog>(false);
    }

    protected override void ReviveMyCharacter(Player nextPlayer = null)
    {
        var faceInGame = GUIManager.GetMenu<Menu_FaceInGame>(false);

        var players = new System.Collections.Generic.List<Player>();
        var beforeNonReservePlayers = new System.Collections.Generic.List<Player>(faceInGame.CurrentNonReserveRings.Select(r => r.Player));
        // Active players sort to the front: yy - xx is negative when only x is active.
        beforeNonReservePlayers.Sort((x, y) =>
        {
            int xx = x.IsActivePlayer() ? 1 : 0;
            int yy = y.IsActivePlayer() ? 1 : 0;

            return yy - xx;
        });
        var afterNonRescuers = new System.Collections.Generic.List<Player>(Owner.StageObjectManager.Players.Where(p => { return (!beforeNonReservePlayers.Contains(p) && !p.Parameter.IsRescuer); }));
        var afterRescuers = new System.Collections.Generic.List<Player>(Owner.StageObjectManager.Players.Where(p => p.Parameter.IsRescuer));

        // Example: the rings hold A, which is active, and R, a rescuer. The stage also has C, a
        // non-rescuer outside the rings. Then afterNonRescuers is [C] and afterRescuers is [R]. A
        // is kept, and C takes R's slot, so the result is [A, C, R].
        foreach (var p in beforeNonReservePlayers)
        {
            if (!p.Parameter.IsRescuer)
            {
                players.Add(p);
            }
            else
            {
                // With no spare non-rescuer, the rescuer keeps its slot.
                if (afterNonRescuers.Count <= 0)
                {
                    Debug.Log("[ReviveMyCharacter] beforeReserveNonRescuers.count == 0");
                    players.Add(p);
                }
                else
                {
                    var pr = afterNonRescuers.FirstOrDefault();
                    players.Add(pr);
                    afterNonRescuers.Remove(pr);
                }
            }
        }
        players.AddRange(afterNonRescuers);
        players.AddRange(afterRescuers);

        // Each ring player added exactly one entry above, so players has at least this many items.
        // Each new occupant takes the position and rotation of the one it replaces.
        for (int i = 0 ; i < beforeNonReservePlayers.Count ; i++)
        {
            var fromTrans = beforeNonReservePlayers[i];
            var toTrans = players[i];
            toTrans.CacheTrans.position = fromTrans.CacheTrans.position;
            toTrans.CacheTrans.rotation = fromTrans.CacheTrans.rotation;
        }

        faceInGame.SetStatusRings(players.Select(p => p.Id).ToArray());

        // The rings are rebuilt in the new order, and the first player in it is the one revived.
        base.ReviveMyCharacter(players.FirstOrDefault());
    }

    protected override void AddParameterForResultRequest(System.Collections.Generic.Dictionary<string, string> parameters)
    {
        parameters.Add("stageId", Singleton<DataTransferManager>.I.QuestInfo.QuestId.ToString());
        // The rescuer id is sent only when one was recorded, which means it is positive.
        if (Owner.RescuedUserId > 0)
        {
            parameters.Add("rescuerId", Owner.RescuedUserId.ToString());
        }
    }

    private void GoNextBattle()
    {
        if (m_QuestStartLock)
        {
            return;
        }

        var questHelper = new QuestBattleHelper();
        var nextStageId = m_QuestResult.nextStageId;

        m_QuestStartLock = true;

        // The callbacks, in order, show the connecting indicator, hide it, handle success and
        // handle failure.
        questHelper.RequestEventTowerBattle(
            nextStageId,
            int.Parse(Singleton<DataTransferManager>.I.QuestInfo.PartnerId),
            Singleton<DataTransferManager>.I.BattleData.deck.ConvertAll<int>(c => c.charaId),
            Owner.BattleData.EventToken,
            () =>
            {
                Singleton<GUIManager>.I.DispConnecting(true, true, LayerMaskDef.GUI);
            },
            () =>
            {
                Singleton<GUIManager>.I.DispConnecting(false, true, LayerMaskDef.GUI);
            },
            (result) =>
            {
                isContinuous = true;

                // Assets are downloaded inside the fade callback, and its completion handler is
                // passed through to the download.
                FadeOut(false, (onFinished) =>
                {
                    questHelper.DownloadBattleAssets(result, onFinished);
                });
            },
            (result) =>
            {
                // Only failure releases the lock, so the player can retry after the error dialog.
                m_QuestStartLock = false;
                OnQuestBattleRequestFailed(result);
            },
            true,
            true);
    }

    public void OnQuestBattleRequestFailed(IErrorResponseModel result)
    {
        var code = result.GetErrorCode();

        Dialog.ErrorDialog(result);
    }
}
