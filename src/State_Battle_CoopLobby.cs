/*
 * Sets up a co-op lobby when entering this battle state. With no lobby user id yet, it first logs
 * in and refreshes the local caches. It then creates a lobby when the player is the owner, or
 * applies to the partner's lobby otherwise. On success the returned lobby is stored, the battle
 * type becomes multi, and the co-op manager moves to INIT. That is the same state entered directly
 * when a user id is already known. A failed create or apply shows the error, and its OK reloads
 * the UI scene on the co-op panel.
 */
using UnityEngine;

public class State_Battle_CoopLobby : State<BattleManager>
{
    public override void OnEnter()
    {
        // A zero user id means no lobby has been set up yet.
        if (Singleton<DataTransferManager>.I.LobbyModel.userId == 0)
        {
            SetUpLobbyData();
        }
        else
        {
            Singleton<CoopManager>.I.Change(COOP_STATE.INIT);
        }
    }

    private void SetUpLobbyData()
    {
        // The indicator is hidden at the end of the login callback, right after the create or
        // apply request is issued.
        Singleton<GUIManager>.I.DispConnecting(true, false, LayerMaskDef.Default);


        Singleton<HTTPRequest2>.I.RequestAPI<LoginModel>(
            "/user/login",
            (LoginModel res) =>
            {
                // Every cache is refreshed from the login response before any lobby request. The
                // face id is also copied into user settings.
                var cacheMgr = Singleton<LocalCacheManager>.I;
                cacheMgr.My.Update(new UserMyModel(res.my));
                cacheMgr.MyExt.Update(new UserMyExtModel(res.myext));
                cacheMgr.UserChara.Update(new CharaModels(res.charas));
                cacheMgr.Equipments.Update(new EquipmentsModel(res.equipments, res.synergyRate, res.compoRates, res.synergyCombinations, res.equipmentGenderChangeItem));
                cacheMgr.Items.Update(new ItemModels(res.items));
                cacheMgr.Tips.Update(new TipsListModel(res.tips));
                cacheMgr.FaceId = res.faceId;
                cacheMgr.CampaignInfo = res.campaignInfo;

                Singleton<UserSettings>.I.AdviceCharacterFaceID = res.faceId;

                // Ownership decides whether a new lobby is created or the partner's lobby is
                // joined.
                if (Singleton<DataTransferManager>.I.LobbyModel.isOwner)
                { 
                    CreateLobby();
                }
                else
                {
                    ApplyLobby();
                }
                Singleton<GUIManager>.I.DispConnecting(false, false, LayerMaskDef.Default);
            });
    }

    private void CreateLobby()
    {
        // The quest id, a fresh token and the with-friend flag as "1" or "0" are sent, along with
        // the device latitude and longitude.
        Singleton<HTTPRequest2>.I.RequestAPI<UserLobbyModel>(
            "/coop/create",
            HTTP.MakePostParams2(
                 "questId", Singleton<DataTransferManager>.I.LobbyModel.questId.ToString(),
                 "token", Singleton<LoginManager>.I.GenerateToken(),
                 "wf", Singleton<DataTransferManager>.I.LobbyModel.withFriend ? "1" : "0",
                 "lat", Singleton<LocationManager>.I.Latitude.ToString(),
                 "lon", Singleton<LocationManager>.I.Longitude.ToString()
            ),
            (result) =>
            {
                ErrorCode code = result.GetErrorCode();
                if (code == ErrorCode.OK)
                {
                    GoToLobbySelect(result.userLobby);
                }
                else
                {
                    Debug.LogError(result.error[0]);
                    Debug.LogError(result.error[1]);
                    // The error is shown, and its OK leads back to the co-op lobby list.
                    Dialog.ErrorDialog(result, (error) => Singleton<SceneManager>.I.Load(SceneManager.Scene.UIScene, new SceneSettingModel { NextPanel = SCENE_PANEL_NAME.COOP }));
                }
            });

    }

    private void ApplyLobby()
    {
        // Applying targets the partner's user id instead of a quest.
        Singleton<HTTPRequest2>.I.RequestAPI<UserLobbyModel>(
            "/coop/apply",
            HTTP.MakePostParams2(
                 "targetUserId", Singleton<DataTransferManager>.I.LobbyModel.partnerUserId.ToString(),
                 "token", Singleton<LoginManager>.I.GenerateToken()
            ),
            (result) =>
            {
                ErrorCode code = result.GetErrorCode();
                if (code == ErrorCode.OK)
                {
                    GoToLobbySelect(result.userLobby);
                }
                else
                {
                    Debug.LogError(result.error[0]);
                    Debug.LogError(result.error[1]);
                    // The error is shown, and its OK leads back to the co-op lobby list.
                    Dialog.ErrorDialog(result, (error) => Singleton<SceneManager>.I.Load(SceneManager.Scene.UIScene, new SceneSettingModel { NextPanel = SCENE_PANEL_NAME.COOP }));
                }
            });
    }

    /// <summary>
    /// Both create and apply end here, so the lobby model is replaced by the one the server
    /// returned.
    /// </summary>
    private void GoToLobbySelect(UserLobby userLobby)
    {
        Singleton<DataTransferManager>.I.BattleType = DataTransferManager.BATTLE_TYPE.MULTI;
        Singleton<DataTransferManager>.I.LobbyModel = userLobby;

        Singleton<CoopManager>.I.Change(COOP_STATE.INIT);
    }
}
