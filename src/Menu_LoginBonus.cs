/*
 * Drives the daily login-bonus screen. LoadAPIData fetches the user record and then the
 * login-bonus record. A successful bonus response is cached, starts asynchronous loads of a
 * background image and a character image, builds the row of daily reward items and shows the round
 * number. Each request or image load increments m_ConnectCount before it starts, and each success
 * callback increments m_LoadSuccessCount. A StateManager then carries the open screen through
 * CHECK, PRESENT, OPEN, an optional DIALOG when rewards were distributed, MOVE and CLOSE, and
 * CLOSE hands control back to Menu_Home.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Menu_LoginBonus : EX2D_GUIController
{
    private string m_Token;

    /// <summary>
    /// Filled only by a successful bonus response; LBState_Check goes to CLOSE while it is null.
    /// </summary>
    public ENLoginBonusModel data;
    public ENLoginBonusModel m_DataCache;
    public MyModel m_UserCache;

    public readonly string SPRITENUM_NAME = "DailyBonus_";
    public readonly string MODEL_ROOT = "Prefabs/";
    public readonly string SUB_ROOT_ITEM = "UI/";
    public readonly string CONTROLLER_ROOT = "Model/Controller/";

    private readonly string[] ITEM_NAMES = new string[]
    {
                "ItemGold",
                "ItemMate",
                "ItemJem",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
    };
    private readonly string MAT_NAME_FORMAT = "ItemMat_{0:D3}_";
    public readonly string DAILY_LOCATOR_NAME = "Locator_Day";
    public readonly int DAILY_COUNT = 9;
    public List<LoginBonusRewardModel> m_GrantList = new List<LoginBonusRewardModel>();
    /// <summary>
    /// Rewards reported as distributed by the server. A non-empty list makes LBState_Open show the
    /// dialog, and LBState_Dialog empties it afterwards.
    /// </summary>
    public List<PresentModel> m_Distributed = new List<PresentModel>();

    private const float ItemLocatorOfsY = 0.7f;
    [SerializeField]
    private GameObject m_EventCharacterPrefabs;
    private GameObject m_EventCharacter;
    [SerializeField]
    private GameObject m_BackgroundImgPrefab;
    private GameObject m_BackgroundImg;
    [SerializeField]
    private Material m_SourceMaterial;

    /// <summary>
    /// Reward items currently on screen; LoadListItemDailyBonus destroys them before building a new
    /// set.
    /// </summary>
    private List<ListItemDailyBonus> m_ListItems = new List<ListItemDailyBonus>();
    [SerializeField]
    private ListItemDailyBonus m_ListItemDailyBonusPrefab;
    [SerializeField]
    private GameObject m_ListItemLocator;
    private DateTime m_LastDateTime = DateTime.MinValue;
    [SerializeField]
    private exSpriteFont m_TextRoundNum;
    private List<Transform> m_RoundSpritesList = new List<Transform>();
    [SerializeField]
    private GameObject m_BaseObj;
    [SerializeField]
    private GameObject m_MotionObj;
    private Dictionary<BONUS_KIND, Transform> m_ItemObjectsDict = new Dictionary<BONUS_KIND, Transform>();
    [SerializeField]
    private EX2D_Button m_ButtonClose;

    [SerializeField]
    private Transform m_Models;

    [SerializeField]
    private Transform m_CharacterLocator;
    [SerializeField]
    private Transform m_EventCharactor;

    [SerializeField]
    private List<PrefabLocator> _ItemLocatorsList;
    /// <summary>
    /// Builds a new list on every read, asking each serialized PrefabLocator for its
    /// LoginBonusItemModelView instance.
    /// </summary>
    public List<LoginBonusItemModelView> m_ItemLocatorsList
    {
        get
        {
            return _ItemLocatorsList.ConvertAll(locator=>locator.GetInstance<LoginBonusItemModelView>());
        }
    }

    private Animator m_CacheAnimator;

    private CharaModels m_Characters;
    private UIPlayer m_UIPlayer;
    public GameObject m_IconEffectPrefab;

    /// <summary>
    /// Builds the state machine through the State getter if nothing has yet, and hides the object;
    /// LBState_Open makes it visible again.
    /// </summary>
    private void Awake()
    {
        if (m_State == null)
        {
            State.Change(LB_STATE.INIT);
        }
        gameObject.SetActive(false);
    }

    #region GETTER/SETTER

    public exSpriteFont TextRoundNum { get { return m_TextRoundNum; } }

    public EX2D_Button ButtonClose { get { return m_ButtonClose; } }
    public Transform CharacterLocator { get { return m_CharacterLocator; } }

    public Transform EventCharactor { get { return m_EventCharactor; } }
    #endregion

    #region CLASS

    protected StateManager<LB_STATE, Menu_LoginBonus> m_State = null;

    /// <summary>
    /// Created lazily on first access, registering all seven LB_STATE values with this menu as
    /// owner, so Awake, Change and the coroutine overload all share one machine.
    /// </summary>
    private StateManager<LB_STATE, Menu_LoginBonus> State
    {
        get
        {
            if (m_State == null)
            {
                m_State = new StateManager<LB_STATE, Menu_LoginBonus>();
                m_State.AddState(LB_STATE.INIT, typeof(LBState_Init), this);
                m_State.AddState(LB_STATE.CHECK, typeof(LBState_Check), this);
                m_State.AddState(LB_STATE.PRESENT, typeof(LBState_Present), this);
                m_State.AddState(LB_STATE.OPEN, typeof(LBState_Open), this);
                m_State.AddState(LB_STATE.MOVE, typeof(LBState_Move), this);
                m_State.AddState(LB_STATE.DIALOG, typeof(LBState_Dialog), this);
                m_State.AddState(LB_STATE.CLOSE, typeof(LBState_Close), this);
            }
            return m_State;
        }
    }

    public enum LB_STATE
    {
        INIT,
        CHECK,
        PRESENT,
        OPEN,
        MOVE,
        DIALOG,
        CLOSE,
    }

    #endregion

    public bool CheckToOpen()
    {
        return true;
    }

    //----------------------------------------------
    //Load API
    //----------------------------------------------
    protected override void LoadAPIData()
    {
            m_ConnectCount ++;
            // The bonus request is chained inside this callback, so it starts only after the user
            // record has arrived and m_UserCache is set.
            Singleton<HTTPRequest2>.I.RequestAPI<UserMyModel>("/user/my",
                (mymodel) =>
                {
                    m_LoadSuccessCount ++;
                    m_UserCache = mymodel.my;
                    RequestLoginBonus();
                }
            );
    }

    /// <summary>
    /// onResult is invoked only when the response is OK and the screen content has been loaded;
    /// error responses return early without calling it.
    /// </summary>
    public void RequestLoginBonus(Action<ENLoginBonusModel> onResult = null)
    {
        m_ConnectCount ++;
        Singleton<HTTPRequest2>.I.RequestAPI<ENLoginBonusModel>("/user/loginbonus",
            (ENLoginBonusModel model) =>
            {
                m_LoadSuccessCount ++;
                // Cleared first so that any failed or error response leaves no stale data for
                // LBState_Check to present.
                m_DataCache = null;
                // If this helper returns true the error has been handled by it and nothing further
                // happens here.
                if (ReturnTitleWhenErrorOccured(model))
                {
                    return;
                }
                if (model.GetErrorCode() == ErrorCode.OK)
                {
                    m_DataCache = model;
                } else {
                    return;
                }


                // asset[0] names the background image and asset[1] the event character image;
                // ".png" is appended to both names.
                LoadItemBackGround(model.asset[0] + ".png");
                LoadCharacterImage(model.asset[1] + ".png");
                LoadListItemDailyBonus(model.loginBonusList);

                m_TextRoundNum.text = model.day.ToString();
                
                m_DataCache = model;

                // A server list is adopted only when no distributed rewards are pending locally,
                // so a batch already waiting for its dialog is kept.
                if (m_Distributed.Count == 0 && model.distributed.Count != 0)
                {
                    m_Distributed = model.distributed;
                }

                if (onResult != null)
                {
                    onResult(model);
                }
            }
        );
    }

    /// <summary>
    /// Lays out up to 11 rewards, one per entry in ofs; extra models are ignored and a null list
    /// leaves the row empty. Items are non-interactive: their colliders and buttons are disabled.
    /// </summary>
    private void LoadListItemDailyBonus(List<PresentModel> rewardModels)
    {
        foreach (var item in m_ListItems)
        {
            if (item == null)
            {
                continue;
            }
            Destroy(item.gameObject);
        }
        m_ListItems.Clear();

        if (rewardModels == null)
        {
            return;
        }

        // X offsets: index 0 is the centred current-day item, indices 1 to 5 run left to right and
        // indices 6 to 10 run right to left on a lower row.
        float[] ofs = new float[] {0.0f, -175.0f, -87.5f, 0.0f ,87.5f, 175.0f, 175.0f, 87.5f , 0.0f, -87.5f, -175.0f
        };

        int idx = 0;
        foreach (PresentModel model in rewardModels)
        {
            if (idx == ofs.Length)
                break;

            ListItemDailyBonus instance = CreateItemPrefab();

            instance.transform.parent = m_ListItemLocator.transform;

            // The first reward is the featured one: drawn larger at 1.2, with the icon effect
            // attached at scale 130 and SetNextItemPos called on it.
            if(idx == 0)
            {
                instance.transform.localPosition = new Vector3 (ofs[idx], 0.0f, -150.0f);
                instance.transform.localScale = new Vector3 (1.2f, 1.2f, 1.0f);
                instance.collider.enabled = false;
                instance.GetComponent<EX2D_Button>().enabled = false;
                instance.GetComponent<EX2D_Button>().DefaultScale = Vector3.one;
                instance.GetComponent<EX2D_Button>().PressedScale = new Vector3 (1.05f, 1.05f, 1.0f);

                instance.SetNextItemPos();
                var eff = Instantiate(m_IconEffectPrefab) as GameObject;
                eff.transform.parent = instance.transform;
                eff.transform.localPosition = Vector3.zero;
                eff.transform.localScale = new Vector3 (130.0f, 130.0f, 1.0f);
            }
            else
            {
                // Integer division selects the row. For example, idx 3 gives (2)/5 = 0 and y =
                // -165, while idx 7 gives (6)/5 = 1, placing it at x 87.5 and y -260.
                var y = ((idx-1) / 5) != 1 ? -165.0f : -260.0f;
                instance.transform.localPosition = new Vector3 (ofs[idx], y, -150.0f);
                instance.transform.localScale = new Vector3 (0.75f, 0.75f, 1.0f);
                instance.collider.enabled = false;
                instance.GetComponent<EX2D_Button>().enabled = false;
                instance.GetComponent<EX2D_Button>().DefaultScale  = new Vector3 (0.75f, 0.75f, 1.0f);
                instance.GetComponent<EX2D_Button>().PressedScale = new Vector3 (1.05f, 1.05f, 1.0f);
            }

            // OnEquipmentSelected is handed to each item as its selection callback, opening the
            // equipment detail menu.
            instance.SetDailyBonusInfo(model, OnEquipmentSelected);
            m_ListItems.Add(instance);

            idx++;
        }

    }
    public ListItemDailyBonus CreateItemPrefab() {
        var _gm = Instantiate(m_ListItemDailyBonusPrefab) as ListItemDailyBonus;
        return _gm;
    }

    /// <summary>
    /// Any previous character object is torn down before the download starts, and the callback also
    /// destroys one if present, so at most one character instance stays parented under
    /// EventCharactor.
    /// </summary>
    private void LoadCharacterImage(string path)
    {
        if (m_EventCharacter != null)
        {
            m_EventCharacter.renderer.material = null;
            m_EventCharacter.renderer.material.mainTexture = null;
            Destroy(m_EventCharacter);
            m_EventCharacter = null;
        }

        m_ConnectCount ++;
        Singleton<HTTPRequest2>.I.LoadImage(
            path,
            (Texture2D image, string image_path) =>
            {
                m_LoadSuccessCount ++;
                if (image != null)
                {
                    if (m_EventCharacter != null)
                    {
                        Destroy(m_EventCharacter);
                    }
                    // The quad is scaled to the texture's pixel size, so a 512x256 image gives a
                    // local scale of (512, 256, 1).
                    image.wrapMode = TextureWrapMode.Clamp;
                    m_EventCharacter = Instantiate(m_EventCharacterPrefabs) as GameObject;
                    // Each load gives the quad its own material copied from m_SourceMaterial, so
                    // setting mainTexture does not change the shared source material.
                    m_EventCharacter.renderer.material = new Material(m_SourceMaterial);
                    m_EventCharacter.renderer.material.mainTexture = image;
                    m_EventCharacter.SetLayer(gameObject.layer);
                    m_EventCharacter.transform.parent = m_EventCharactor;
                    m_EventCharacter.transform.ClearLocal();
                    m_EventCharacter.transform.localPosition = new Vector3 (-150.0f, 60.0f , -40.0f );
                    m_EventCharacter.transform.localScale = new Vector3(image.width, image.height, 1);
                    m_EventCharacter.gameObject.SetActive(true);
                    
                }
            },
            (WWW www) =>
            {
                // Any failure of the download is reported as an asset connection timeout, whatever
                // the actual cause.
                LoadingErrorOccured(HTTPRequest2.CreateClientErrorResponse<ResponseModel>(ErrorCode.ERR_ASSET_DOWNLOAD_CONNECTION_TIMEOUT, Message.Client_error_msg.ERR_CONNECTION_TIMEOUT));
            }
        );
    }
     /// <summary>
     /// Works like LoadCharacterImage, but places the image under the reward row's locator, behind
     /// the items at z -45 against their -150. An existing background is replaced only once a new
     /// image has arrived.
     /// </summary>
     private void LoadItemBackGround(string imageName)
    {
        
        m_ConnectCount ++;
        Singleton<HTTPRequest2>.I.LoadImage(
            imageName,
            (Texture2D image, string image_path) =>
            {
                m_LoadSuccessCount ++;
                if (image != null)
                {
                    if (m_BackgroundImg != null)
                    {
                        Destroy(m_BackgroundImg);
                    }
                    image.wrapMode = TextureWrapMode.Clamp;
                    m_BackgroundImg = Instantiate(m_BackgroundImgPrefab) as GameObject;
                    m_BackgroundImg.renderer.material = new Material(m_SourceMaterial);
                    m_BackgroundImg.renderer.material.mainTexture = image;
                    m_BackgroundImg.SetLayer(gameObject.layer);
                    m_BackgroundImg.transform.parent = m_ListItemLocator.transform;
                    m_BackgroundImg.transform.ClearLocal();
                    m_BackgroundImg.transform.localPosition = new Vector3 (0.0f, -170.0f , -45.0f );
                    m_BackgroundImg.transform.localScale = new Vector3(image.width, image.height, 1);
                    m_BackgroundImg.gameObject.SetActive(true);
                    
                }
            },
            (WWW www) =>
            {
                LoadingErrorOccured(HTTPRequest2.CreateClientErrorResponse<ResponseModel>(ErrorCode.ERR_ASSET_DOWNLOAD_CONNECTION_TIMEOUT, Message.Client_error_msg.ERR_CONNECTION_TIMEOUT));
            }
        );
    }    

    /// <summary>
    /// Shows the chosen reward's equipment in the detail menu at its maximum level, with this menu
    /// passed as the caller.
    /// </summary>
    private void OnEquipmentSelected(EquipmentModel equipModel)
    {
        Menu_EquipmentDetail detail = GUIManager.GetMenu<Menu_EquipmentDetail>();
        detail.SetEquipmentInfoAsMaxLevel(this, equipModel);
        detail.OpenPanel("None");
    }

    /// <summary>
    /// Opening always restarts the flow at CHECK, which decides from m_DataCache whether there is
    /// anything to show.
    /// </summary>
    public override void OnOpened()
    {
        base.OnOpened();
        Change(LB_STATE.CHECK);
    }

    /// <summary>
    /// Overridden to only destroy the scene objects; the animation name is not used here.
    /// </summary>
    public override void Close(string animationName)
    {
        DestroyObjects();
    }

    public override void OnClosed()
    {
        base.OnClosed();
    }
    public override void OnEscape()
    {
        Change(LB_STATE.CLOSE);
    }

    public override void OnButtonLongPressed(EX2D_Button iButton)
    {
        base.OnButtonLongPressed(iButton);
    }

    public override void OnButtonPressed(EX2D_Button iButton)
    {
        base.OnButtonTouched(iButton);
        switch (iButton.name)
        {
            case "ListItemEquipment":

                break;

            case "ButtonBoxExtend":

                break;
        }
    }

    #region FUNC_TO_DIRECTOR

    public void SetActiveObj(bool state)
    {

    }

    private Dictionary<GameObject, TransformCache> defaultTransformCaches = new Dictionary<GameObject, TransformCache>();
    /// <summary>
    /// Only the first call for an object records its transform, so later calls cannot overwrite the
    /// saved default.
    /// </summary>
    private void CacheObjectDefaultTransform(GameObject obj)
    {
        //キャラクター格納用のオブジェクトの、オリジナルの座標・回転値を保存
        if (!defaultTransformCaches.ContainsKey(obj))
        {
            TransformCache cache = new TransformCache(obj);
            defaultTransformCaches.Add(obj, cache);
        }
    }
    /// <summary>
    /// Objects that were never cached are left unchanged.
    /// </summary>
    private void RestoreObjectDefaultTransform(GameObject obj)
    {
        //キャラクター格納用のオブジェクトの、オリジナルの座標・回転値を適用
        if (defaultTransformCaches.ContainsKey(obj))
        {
            TransformCache cache = defaultTransformCaches[obj];
            cache.Restore(obj);
        }
    }

    /// <summary>
    /// The fields are nulled after destruction, so repeated calls (from LBState_Check and Close) do
    /// nothing further.
    /// </summary>
    public void DestroyObjects()
    {
        if (m_BaseObj != null)
        {
            Destroy(m_BaseObj);
            m_BaseObj = null;
        }

        if (m_MotionObj != null)
        {
            Destroy(m_MotionObj);
            m_MotionObj = null;
        }

        SetActiveObj(false);
    }
    public void DataCache(ENLoginBonusModel model)
    {
        
    }
    public void UpdateBonusObjects(LoginBonusModel param)
    {

    }
    private void CreateCharacter()
    {
    }
    /// <summary>
    /// Does nothing until m_CacheAnimator has been assigned.
    /// </summary>
    public void SetMotion(string name, bool state)
    {
        if (m_CacheAnimator != null)
        {
            m_CacheAnimator.SetBool(name, state);
        }
    }
    public void SetIdle(bool state)
    {
        SetMotion("walk2walk2idle", state);
    }
    public void SetWalk(bool state)
    {
        SetMotion("walk2walk2idle", state);
    }
    /// <summary>
    /// The menu's controller is disabled until OK is pressed. The message is the title, a blank
    /// line, then the body text.
    /// </summary>
    public void ShowDialog(System.Action callback = null)
    {
        ControllerEnabled = false;
        Dialog.OKDialog(
            GameString.GetString(Message.Common_msg.LOGINBONUS_TITLE) + "\n\n" + GameString.GetString(Message.Common_msg.LOGINBONUS_BODY),
            () =>
            {
                ControllerEnabled = true;
                if (callback != null)
                {
                    callback();
                }
            
            }
        );
    }

    public void SetModelCameraToChildren()
    {
    }

    /// <summary>
    /// 今表示しているキャラクタとカメラが正対するように、カメラを回転させる
    /// </summary>
    /// <param name="time">カメラの移動時間</param>
    public void TurnCameraToCharacter(float time)
    {
        foreach (var ControlCamera in AllModelCameras)
        {
            var targetPosition = CharacterLocator.transform.position;

            //キャラクタへの向きベクトル = キャラクタの座標 - カメラの座標
            Vector3 camera2Target = new Vector3(targetPosition.x, ControlCamera.transform.position.y, CharacterLocator.transform.position.z) - ControlCamera.transform.position;

            //内積・外積を利用して左右どちらに回転させるべきかを取得・計算する

            //カメラの向きベクトルを取得
            var cameraForword = ControlCamera.transform.forward;

            var angle = Vector3.Angle(cameraForword, camera2Target);

            // The sign of the cross product's y component gives the turn direction: positive means
            // turn right (+1), otherwise left (-1).
            var isRightAngle = Vector3.Cross(cameraForword, camera2Target).y > 0 ? 1 : -1;

            //キャラクタの向きを正面にするために、カメラを左右どちらかに回転をさせる
            angle = isRightAngle * Mathf.Clamp(angle, 0, 5);


            // iTween's RotateBy treats its amount as fractions of a full turn, hence angle / 360.
            // Inactive cameras cannot be tweened, so their rotation is set at once.
            if (ControlCamera.gameObject.activeInHierarchy)
            {
                //iTweenを利用して、角度をクオータニオンに変換してEuler角で指定する

                iTween.RotateBy(ControlCamera.gameObject, iTween.Hash(
                "y", (angle / 360),
                "time", time,
                "easetype", iTween.EaseType.easeInOutExpo
                ));
            }
            else
            {
                ControlCamera.transform.rotation = Quaternion.Euler(ControlCamera.transform.rotation.eulerAngles + new Vector3(0, angle, 0));
            }
        }
    }

    public override void OnOrientationChanged(OrientationManager.Orientation orientation)
    {
        //modelCameraの再設定
        SetModelCameraToChildren();
    }

    /// <summary>
    /// Returns the first active child camera and logs an error, returning null, when none is
    /// active.
    /// </summary>
    private Camera CurrentModelCamera
    {
        get
        {
            var AllModelCameras = this.GetComponentsInChildren<Camera>(false); //アクティブなもの
            if (AllModelCameras.Length <= 0)
            {
                Debug.LogError("No ModelCamera is active!!");
                return null;
            }

            var ModelCamera = AllModelCameras[0];

            return ModelCamera;
        }
    }

    /// <summary>
    /// ホームにあるModelCameraを全て取得する
    /// </summary>
    private Camera[] AllModelCameras
    {
        get
        {
            return this.GetComponentsInChildren<Camera>(true); //アクティブでないものも含む
        }
    }
    #endregion

    /// <summary>
    /// Reports INIT before the state machine exists.
    /// </summary>
    public LB_STATE CurrectState { get { return (m_State == null) ? LB_STATE.INIT : m_State.CurrentStateNo; } }

    public void Change(LB_STATE state)
    {
        State.Change(state);
    }

    /// <summary>
    /// Being an iterator, this overload only switches state when run as a coroutine, after the
    /// given delay in seconds.
    /// </summary>
    public IEnumerator Change(LB_STATE state, float delay)
    {
        yield return new WaitForSeconds(delay);
        State.Change(state);
    }

    /// <summary>
    /// True while the menu is idle in INIT, which LBState_Close restores on every close.
    /// </summary>
    public bool IsRest()
    {
        return (CurrectState == LB_STATE.INIT);
    }
}

#region STATE_CLASS

public class LBState_Init : State<Menu_LoginBonus>
{
    public override void OnEnter()
    {
    }

    public override void OnExit()
    {
    }
}

/// <summary>
/// Resets the close button, clears scene objects, and then either presents the cached bonus or
/// closes immediately when no successful response was cached.
/// </summary>
public class LBState_Check : State<Menu_LoginBonus>
{
    public override void OnEnter()
    {
        Owner.ButtonClose.gameObject.SetActive(true);
        Owner.ButtonClose.RemovelAllDelegate();

        Owner.DestroyObjects();

        var data = Owner.m_DataCache;

        if (data != null)
        {
            Owner.DataCache(data);

            // Increments the home count on the Clone() of the cached home model and writes it back
            // through Update; when no model is cached, nothing is updated.
            Singleton<LocalCacheManager>.I.UserHome.get(
                (user_home) =>
                {
                    if (user_home != null)
                    {
                        UserHomeModel newModel = user_home.Clone();
                        newModel.count++;
                        Singleton<LocalCacheManager>.I.UserHome.Update(newModel);
                    }
                }
            );

            Owner.Change(Menu_LoginBonus.LB_STATE.PRESENT);

        }
        else {
            Owner.Change(Menu_LoginBonus.LB_STATE.CLOSE);
        }
    }

    public override void OnExit()
    {
        
    }
}

/// <summary>
/// Disables the controller and moves straight on to OPEN.
/// </summary>
public class LBState_Present : State<Menu_LoginBonus>
{
    public override void OnEnter()
    {
        Owner.ControllerEnabled = false;
        Owner.Change(Menu_LoginBonus.LB_STATE.OPEN);
    }

    public override void OnExit()
    {
    }
}
/// <summary>
/// Shows the menu and wires the close button to CLOSE. Pending distributed rewards send the flow on
/// to the dialog; otherwise it stays in OPEN.
/// </summary>
public class LBState_Open : State<Menu_LoginBonus>
{
    public override void OnEnter()
    {
        gameObject.SetActive(true);

        Owner.SetActiveObj(true);
        Owner.SetModelCameraToChildren();

        Owner.ButtonClose.SetOnPressedDelegate(
            btn =>
            {
                Owner.Change(Menu_LoginBonus.LB_STATE.CLOSE);
            }
        );

        if (Owner.m_Distributed.Count != 0)
        {
            Owner.Change(Menu_LoginBonus.LB_STATE.DIALOG);
        }
    }

    public override void OnExit()
    {
    }
}

/// <summary>
/// Clears whatever delegates the button held, then re-wires it to CLOSE, so only one close handler
/// is ever attached.
/// </summary>
public class LBState_Move : State<Menu_LoginBonus>
{
    public override void OnEnter()
    {
        Owner.ButtonClose.gameObject.SetActive(true);
        Owner.ButtonClose.RemovelAllDelegate();
        Owner.ButtonClose.SetOnPressedDelegate(
            btn =>
            {
                Owner.Change(Menu_LoginBonus.LB_STATE.CLOSE);
            }
        );
    }

    public override void OnExit()
    {
    }
}

/// <summary>
/// The callback runs only after the dialog's OK. It then empties m_Distributed, so the dialog is
/// not shown again for the same rewards, and moves to MOVE.
/// </summary>
public class LBState_Dialog : State<Menu_LoginBonus>
{
    public override void OnEnter()
    {
        Owner.ShowDialog(()=>
        {
            Owner.m_Distributed.Clear();
            Owner.m_Distributed = new List<PresentModel>();
            Owner.Change(Menu_LoginBonus.LB_STATE.MOVE);
        });
    }

    public override void OnExit()
    {
    }

}

/// <summary>
/// Destroys the scene objects, returns the machine to INIT so the next open starts cleanly, then
/// transitions the background to Menu_Home using "bg_02" and resets its banner.
/// </summary>
public class LBState_Close : State<Menu_LoginBonus>
{
    public override void OnEnter()
    {
        Owner.Close("None");

        Owner.Change(Menu_LoginBonus.LB_STATE.INIT);

        Singleton<GUIBgManager>.I.Transition(
            Owner,
            GUIManager.GetMenu<Menu_Home>(),
            null,
            null,
            "bg_02"
        );

        GUIManager.GetMenu<Menu_Home>().ResetBanner();
    }

    public override void OnExit()
    {
    }
}

#endregion
