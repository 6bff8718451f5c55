/*
 * Shows one recipe as a 3D model made of pieces, in one of two modes picked before the panel
 * loads. init sets the normal mode, which shows the owned pieces and a count such as "3/6", and
 * lets the player toggle a hint window by tapping it. initPieceGet sets the get mode, which plays
 * a staged animation of a newly obtained piece, counts the number up and, once the recipe is
 * completed, can reveal an equipment reward. initLoadAPIData builds the models and text from
 * m_Recipe and sets m_EffectStep to START. After that, UpdateSubTypeEffect and the coroutines
 * effectCheck and effectUpNumber hand that step to each other until it returns to NONE. OnEscape
 * destroys the objects created here and closes the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Message;

public class Menu_RecipeDetail : EX2D_GUIController
{
    /// <summary>
    /// Stages of the get animation. initLoadAPIData sets START. UpdateSubTypeEffect moves START to
    /// MOVE and FINISH_CHECK to EFFECT_UP_NUMBER. effectCheck moves MOVE to FINISH_CHECK, and
    /// effectUpNumber ends in TUTORIAL_MSG or NONE.
    /// </summary>
    private enum EFFECT_STEP
    {
        NONE = 0,
        START,
        MOVE,
        EFFECT_GET_PIECE_END_CHECK,
        EFFECT_UP_NUMBER,
        FINISH_CHECK,
        TUTORIAL_MSG
    }

    /// <summary>
    /// NONE is the plain detail view set by init, and GET is the piece-get animation set by
    /// initPieceGet. The value decides the root object, the model locator, the render layers and
    /// the per-frame update path.
    /// </summary>
    private enum RECIPE_EFFECT_TYPE
    {
        NONE = 0,
        GET
    }

    public  bool showDecsriptionWindow = true;

    public const string         GLOW_HEADER             = "g_";
    /// <summary>
    /// Name prefix that marks the child objects of a piece model that are actual pieces. Only those
    /// children get materials, textures and renderer changes.
    /// </summary>
    public const string         PIECE_HEADER            = "p_";

    private EFFECT_STEP         m_EffectStep = EFFECT_STEP.NONE;
    private Transform           m_EffectPiece;

    /// <summary>
    /// Turned on or off by the bgMaskEnable argument of init; initPieceGet leaves it as it is.
    /// </summary>
    [SerializeField]
    private GameObject          bgMask;
    /// <summary>
    /// The TextMesh and GameObject fields below are looked up by name in setChildObject under
    /// whichever root matches the current mode.
    /// </summary>
    private TextMesh            m_TextTitle;
    private TextMesh            m_TextInfo;
    private TextMesh            m_UpTextInfo;
    private GameObject          m_ImgComplete;
    private TextMesh            m_TextEquip;
    private TextWordWrapper     m_TextEquipWrapper;
    private GameObject          m_BackButton;
    private GameObject          m_BackGround;
    private GameObject          m_TitleLocator;

    /// <summary>
    /// Root used in normal mode. setChildObject expects children named Background, ButtonClose and
    /// CompleteInfo under it.
    /// </summary>
    [SerializeField]
    private GameObject          m_rootTypeNormal;

    /// <summary>
    /// Root used in get mode. Its CompleteInfo/text child must also hold TotalText and UpText.
    /// </summary>
    [SerializeField]
    private GameObject          m_rootTypeEffect;

    /// <summary>
    /// Hidden at load. effectUpNumber uses its RecipeCompDialog component to show the completion
    /// messages.
    /// </summary>
    [SerializeField]
    private GameObject          m_CompDialog;

    [SerializeField]
    private PrefabLocator _uIAdviceCharacterWindowLocator = null;

    public Vector3 PressedScale = new Vector3(1.1f, 1.1f, 1.1f);

    /// <summary>
    /// Warms the image cache with both piece textures of a recipe; a null recipe is ignored.
    /// </summary>
    public void loadTextureInit( RecipeModel recipeModel ){
        if( recipeModel == null ){
            return;
        }
        ReqTexture( recipeModel.pieceSideTexture );
        ReqTexture( recipeModel.pieceTexture );
    }

    /// <summary>
    /// Requests the image only when it is not cached yet. The null success callback means the
    /// result is only cached, and failures are just logged.
    /// </summary>
    private void ReqTexture( string textureName ){
        if( Singleton<HTTPRequest2>.I.isImageCache( textureName ) ){
            return;
        }

        ImageFail onFail = (www) => {
            Debug.Log(("LoadImage() encountered error : " + www.error));
        };

        Singleton<HTTPRequest2>.I.LoadImage( textureName, null, onFail, 0f, false );
    }
    
    /// <summary>
    /// Resolved through the locator on every access instead of being stored in a field.
    /// </summary>
    private UIAdviceCharacterWindow uIAdviceCharacterWindow {
        get {
            return _uIAdviceCharacterWindowLocator.GetInstance<UIAdviceCharacterWindow>();
        }
    }

    RECIPE_EFFECT_TYPE          m_EffectType    = RECIPE_EFFECT_TYPE.NONE;
    /// <summary>
    /// Tracks whether the hint window is shown, so that each tap in UpdateSub flips it.
    /// </summary>
    bool                        m_ShowHint      = false;


    // Use this for initialization
    void Awake()
    {
        EnableUpdateSub = true;
    }

    /// <summary>
    /// Does nothing while LoadAPIData has recorded an error or the panel is not in the Opened
    /// state. Otherwise it runs the normal or the get-mode update for the current mode.
    /// </summary>
    protected override void OnUpdateSub() {

        if( errFlag ){
            return;
        }

        if( GetState() != State.Opened ){
            return;
        }

        if( m_EffectType == RECIPE_EFFECT_TYPE.NONE ){
            UpdateSub();
        }else{
            UpdateSubTypeEffect();
        }
    }

    /// <summary>
    /// Every completed tap on the object named UIAdviceWindowLocator flips the hint window between
    /// shown and hidden.
    /// </summary>
    private void UpdateSub(){

        if ( TouchEvent("UIAdviceWindowLocator") ) {
            if(m_ShowHint == false) {
                HintDialog(true);
            } else {
                HintDialog(false);
            }
        }
    }

    /// <summary>
    /// Input tracking state shared by TouchEvent calls across frames.
    /// </summary>
    protected Vector3                           mSubBeginInputPosition           = Vector3.zero;         
    protected Vector3                           mSubPrevInputPosition            = Vector3.zero;         
    protected string                            mSubBeginInputButton             = "";
    private bool                                mSubOnControllerStartingFrame    = false;
    public TouchPhase                           mSubInputPhase                   = TouchPhase.Canceled;

    private float mSubTapTime = 0f;

    private GameObject mTouchObject = null;

    /// <summary>
    /// True while a press that began on the wanted object is still held. The release that follows
    /// is what TouchEvent reports.
    /// </summary>
    bool                        m_showDetail    = false;

    /// <summary>
    /// Returns true only in the frame a press ends, and only if that press began on a collider
    /// named touchObjectName. The release position is not checked. A Began less than 0.2 s after
    /// the last accepted Began is ignored. Example: a press at t=1.00 on the locator sets
    /// m_showDetail, and its release returns true. A new press at t=1.15 is dropped, so its release
    /// returns false.
    /// </summary>
    private bool TouchEvent( string touchObjectName ){

        // Check Touch or Mouse
        mSubInputPhase = TouchPhase.Canceled;
        // A touch takes precedence over the mouse, and only the first touch is read.
        if (Input.touchCount > 0) {
            Touch touch = Input.GetTouch(0);
            Vector3 currentPosition = touch.position;
            // mSubOnControllerStartingFrame forces Began with the current position, whatever phase
            // the touch reports.
            if (mSubOnControllerStartingFrame == false) {
                mSubInputPhase = Input.GetTouch(0).phase;
            } else {
                mSubInputPhase = TouchPhase.Began;
                mSubPrevInputPosition = currentPosition;
            }
            mSubOnControllerStartingFrame = false;
        } else {
            // mouse 
            if (Input.GetMouseButtonDown(0)) {
                mSubInputPhase = TouchPhase.Began;
                mSubPrevInputPosition = Input.mousePosition;
            }

            // mSubPrevInputPosition is not updated while the button is held, so any position other
            // than the press point reports Moved.
            if (mSubPrevInputPosition != Input.mousePosition && Input.GetMouseButton(0)) {
                // mousePosition other than initial point
                if (mSubOnControllerStartingFrame == false) {
                    mSubInputPhase = TouchPhase.Moved;
                } else {
                    mSubInputPhase = TouchPhase.Began;
                    mSubPrevInputPosition = Input.mousePosition;
                    mSubOnControllerStartingFrame = false;
                }
            }

            // Checked last, so a release frame always reports Ended.
            if (Input.GetMouseButtonUp(0)) {
                mSubInputPhase = TouchPhase.Ended;
            }
        }

        Vector3 currentPos;
        if (Input.touchCount > 0) {
            Touch touch = Input.GetTouch(0);
            currentPos = touch.position;
        } else {
            currentPos = Input.mousePosition;
        }




        // The !m_showDetail check stops a second Began from restarting a press that is still held.
        if (mSubInputPhase == TouchPhase.Began && !m_showDetail) {

            if (Time.time - mSubTapTime < 0.2f) {
                return false;
            }

            // mSubTapTime is stamped even when the ray misses, so the 0.2 s window applies after
            // any press that got this far.
            mSubBeginInputPosition = currentPos;
            mSubBeginInputButton = "";
            mSubTapTime = Time.time;

            var ray = GUICamera.ScreenPointToRay(currentPos);
            RaycastHit hit;
            // Raycasts through GUICamera; only the nearest collider hit is compared by name.
            if (Physics.Raycast(ray, out hit)) {
                mTouchObject = hit.collider.gameObject;

                if(mTouchObject != null && mTouchObject.name == touchObjectName) {
                    m_showDetail = true;
                }
            }
        } 
        else if (mSubInputPhase == TouchPhase.Ended && m_showDetail == true) {
            m_showDetail = false;
            mTouchObject = null;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Completed recipes return before the window is touched, so neither show nor hide happens for
    /// them. The hint text shown is the copy that initLoadAPIData decoded in place on the recipe.
    /// </summary>
    private void HintDialog(bool show) {

        if(m_Recipe.isCompleted) {
            return;
        }
      
        if (show) {
            uIAdviceCharacterWindow.gameObject.SetActive(true);
            uIAdviceCharacterWindow.SetText(m_Recipe.hint, false);
            uIAdviceCharacterWindow.Show();
            m_ShowHint = true;
        } else {
            uIAdviceCharacterWindow.gameObject.SetActive(false);
            uIAdviceCharacterWindow.Hide();
            m_ShowHint = false;
        }
    }

    /// <summary>
    /// Per-frame handler for get mode. START and FINISH_CHECK are handled here, and MOVE and
    /// EFFECT_UP_NUMBER are waited out by the coroutines. TUTORIAL_MSG steps through the tutorial
    /// texts on each tap.
    /// </summary>
    private void UpdateSubTypeEffect(){

        if( m_EffectStep == EFFECT_STEP.START ){

            // A get index past the last recipe piece ends the animation at once.
            if( m_Recipe.pieces.Count <= m_getPieceNo ){
                m_EffectStep = EFFECT_STEP.NONE;
                return;
            }

            // The step is set before the coroutine starts, so the wait loop in effectCheck passes
            // on its first check.
            m_EffectStep = EFFECT_STEP.MOVE;
            StartCoroutine( effectCheck() );

            if (m_Recipe.isCompleted) {
                playSePath = Singleton<Sounds>.I.UISE.Recipe_Comp;
            } else {
                playSePath = Singleton<Sounds>.I.UISE.Recipe_Get;
            }

            Singleton<Sounds>.I.PlayUISE(playSePath, 1f, 1f);
            // Lets the block at the end of this method restart the BGM after the sound effect,
            // since initPieceGet faded it out.
            effectStart = true;
        }else if( EFFECT_STEP.FINISH_CHECK == m_EffectStep ){

            // isFinish starts true and is ANDed with the stopped state of each child
            // ParticleSystem. A null m_Effect1, as in a completed recipe without an equipment
            // reward, finishes at once, and children without a ParticleSystem are ignored.
            bool isFinish = true;

            if( m_Effect1 != null ){

              for(int i = 0; i < m_Effect1.transform.childCount; i++) {
                  var ps = m_Effect1.transform.GetChild(i).gameObject
                                    .GetComponent<ParticleSystem>();

                if(ps) {
                  isFinish &= ps.isStopped;
                }
              }
           }

            if( isFinish ){
                GameObject.Destroy( m_Effect1 );
                // Shows the total text again before effectUpNumber scales it, after the effect
                // objects are cleared.
                m_TextInfo.gameObject.SetActive( true );

                // 数が加算されるアニメ
                m_EffectStep = EFFECT_STEP.EFFECT_UP_NUMBER;
                StartCoroutine( effectUpNumber() );
            }
        }else if( EFFECT_STEP.TUTORIAL_MSG == m_EffectStep ){

            if(TouchEvent("UIAdviceWindowLocator") ) {
                // effectUpNumber resets tutorialMsgNum to 0 with the first text already shown. The
                // first tap shows MSG2, the second shows MSG3 and the third closes the window and
                // brings back the close button.
                tutorialMsgNum++;
                if(tutorialMsgNum == 1) {
                    uIAdviceCharacterWindow.SetText(GameString.GetString(Common_msg.TUTORIAL_RECIPE_MSG2), false);
                } else if(tutorialMsgNum == 2) {
                    uIAdviceCharacterWindow.SetText(GameString.GetString(Common_msg.TUTORIAL_RECIPE_MSG3), false);
                } else {
                    uIAdviceCharacterWindow.gameObject.SetActive(false);
                    uIAdviceCharacterWindow.Hide();
                    m_EffectStep = EFFECT_STEP.NONE;

                    m_BackButton.SetActive(true);
                }
            }
        }

        // BGMを再生しなおす
        if (effectStart) {
            // Plays the result BGM once both the sound effect clip and the BGM player have gone
            // quiet, then clears effectStart so it happens only once.
            AudioClip clip = Singleton<Sounds>.I.UISE.GetClip (playSePath); 
            if ((!Singleton<Sounds>.I.isPlaying(clip)) && (!Singleton<Sounds>.I.m_BGMPlayer.isPlaying)) {  
                Singleton<Sounds>.I.PlayBGM(BGMClips.BGM_Result_DL);  
                effectStart = false;  
            }  
        } 
    }

    bool                    effectStart     = false;
    int                     tutorialMsgNum  = 0;
    bool                    errFlag         = false;

    // ブロックがバッと出てくるエフェクト
    private IEnumerator effectCheck() {
        while ( m_EffectStep != EFFECT_STEP.MOVE ) {
            yield return null;
        }

        yield return new WaitForSeconds(0.45f);

        // 力を表記するものを表示
        m_TitleLocator.SetActive( true );
        m_BackGround.SetActive( true );
        m_TextTitle.gameObject.SetActive( true );

        iTween.ScaleTo ( m_BackGround , iTween.Hash( "scale", Vector3.one , "time" , 0.2f ));

        // ブロック数が増えるアニメ終了まで待機
        while ( m_GetPiece.animation.isPlaying ) {
            yield return null;
        }

        // 大量のパーティクルを出す
        if ( m_Recipe.isCompleted ){
            // A completed recipe gets the set02 effect in m_Effect2, which FINISH_CHECK does not
            // poll. Any other recipe gets set00 in m_Effect1, whose particles FINISH_CHECK waits
            // on.
            m_Effect2 = Instantiate(Resources.Load("Prefabs/UI/Recipe/Effect/re_effect_set02")) as GameObject;
            m_Effect2.transform.parent = m_PiecesModel.transform;
            m_Effect2.transform.localPosition = Vector3.zero;
            m_Effect2.transform.localScale = Vector3.one;
            m_Effect2.SetLayer( LayerMaskDef.GUIModel );
        } else {
            m_Effect1 = Instantiate(Resources.Load("Prefabs/UI/Recipe/Effect/re_effect_set00")) as GameObject;
            m_Effect1.transform.parent = m_PiecesModel.transform;
            m_Effect1.transform.localPosition = Vector3.zero;
            m_Effect1.transform.localScale = Vector3.one;
            m_Effect1.SetLayer( LayerMaskDef.GUIModel );
        }

        // Equipment reveal: after 0.8 s the set01 effect goes into m_Effect1 so FINISH_CHECK waits
        // on it. One second later the recipe models are hidden and the reward locator is shown.
        if( m_Recipe.isCompleted ){
            if( m_Recipe.isEquipmentReward ){

                yield return new WaitForSeconds(0.8f);

                m_Effect1 = Instantiate(Resources.Load("Prefabs/UI/Recipe/Effect/re_effect_set01")) as GameObject;
                m_Effect1.transform.parent = m_PiecesModel.transform;
                m_Effect1.transform.localPosition = Vector3.zero;
                m_Effect1.transform.localScale = Vector3.one;
                m_Effect1.SetLayer( LayerMaskDef.GUIModel );

                yield return new WaitForSeconds(1f);
            
                m_BaseModel.SetActive(false);

                // The indicator is activated with its renderer off, and EnableLoadingIndicator
                // turns the renderer on one second later through Invoke.
                // OnRewardEqiupmentModelLoaded deactivates it when the model is ready.
                m_LoadingIndicator.SetActive(true);
                m_LoadingIndicator.renderer.enabled = false;
                Invoke("EnableLoadingIndicator", 1f);

                m_EquipModelLocator.gameObject.SetActive(true);
                m_GetPiece.SetActive(false);

                // Hides the mesh of each piece so that only the reward model stays visible. The
                // single piece was already deactivated above.
                for( int ii = 0 ; ii < m_PiecesModel.transform.childCount; ii++ ){
                    if( m_PiecesModel.transform.GetChild( ii ).gameObject.name.StartsWith( PIECE_HEADER ) ){
                        m_PiecesModel.transform.GetChild( ii ).gameObject.GetComponent<MeshRenderer>().enabled = false;
                    }
                }

                // The starting rotation is captured once, so each update sets an absolute rotation
                // instead of adding to the last one. Example: at val=-180 the locator is turned
                // half a turn about the up axis from where it started. At -360 it is back at the
                // start.
                var os = m_EquipModelLocator.rotation;
                iTween.ValueTo( m_EquipModelLocator.gameObject, 
                    iTween.Hash( "from", 0f, "to", -360.0F, "time", 1.0f,
                        "onupdate", 
                        (System.Action<float>)( val => {
                            var vv = Quaternion.AngleAxis( val, Vector3.up );
                            m_EquipModelLocator.rotation = vv * os;
                        } )));
            }
        }
        
        m_EffectStep = EFFECT_STEP.FINISH_CHECK;
    }

    // ブロック数が動くエフェクト
    private IEnumerator effectUpNumber() {
        while ( m_EffectStep != EFFECT_STEP.EFFECT_UP_NUMBER ) {
            yield return null;
        }

        Vector3 scale = new Vector3(1.5f, 1.5f, 1.5f);
        iTween.ScaleTo ( m_UpTextInfo.gameObject , iTween.Hash( "scale", scale , "time" , 0.5f ));

        yield return new WaitForSeconds( 0.5f );

        m_UpTextInfo.text = ( m_Recipe.PieceCompCount ).ToString();

        iTween.ScaleTo ( m_UpTextInfo.gameObject , iTween.Hash( "scale", Vector3.one , "time" , 0.4f ));

        // 合成できるようになっていたら完成を告げるものに切り替える
        if ( m_Recipe.isCompleted ){

            // For a completed recipe, after 0.8 s the count is replaced by the complete image.
            yield return new WaitForSeconds( 0.8f );

            m_UpTextInfo.gameObject.SetActive(false);
            m_TextInfo.gameObject.SetActive(false);
            m_ImgComplete.SetActive(true);

            // アイテム生成ダイアログ
            RecipeCompDialog dialog = m_CompDialog.gameObject.GetComponent<RecipeCompDialog>();
            // The reward message goes first when there is an equipment reward. The recipe's own
            // decoded message then goes into the first free slot. If both exist, the second is
            // passed as the callback of the first dialog, so the second opens from there.
            string dialogMsg1 = string.Empty;
            string dialogMsg2 = string.Empty;
            if (m_Recipe.isEquipmentReward) {
                dialogMsg1 = String.Format(GameString.GetString(Common_msg.RECIPE_COMP_MSG), m_Recipe.equipment.name);
            }
            if (!string.IsNullOrEmpty(m_Recipe.compDialogMsg)) {
                if (string.IsNullOrEmpty(dialogMsg1)) {
                    dialogMsg1 = GameString.DecodeString(m_Recipe.compDialogMsg);
                } else {
                    dialogMsg2 = GameString.DecodeString(m_Recipe.compDialogMsg);
                }
            }
            if (!string.IsNullOrEmpty(dialogMsg1)) {
                dialog.OnOpenWithAction(() => {
                   
                    if (!string.IsNullOrEmpty(dialogMsg2)) {
                        dialog.OnOpenWithAction(() => {
                        }, null, dialogMsg2, String.Empty);
                    }
                }, null, dialogMsg1, String.Empty);
            }
        }

        
        // The coroutine does not wait for the dialogs; it moves straight to the tutorial or to
        // NONE.
        if(tutorialFlag) {
            uIAdviceCharacterWindow.gameObject.SetActive(true);
            uIAdviceCharacterWindow.SetText(GameString.GetString(Common_msg.TUTORIAL_RECIPE_MSG1), false);
            uIAdviceCharacterWindow.Show();

            m_EffectStep = EFFECT_STEP.TUTORIAL_MSG;
            tutorialMsgNum = 0;
        } else {
            m_BackButton.SetActive( true );
            m_EffectStep = EFFECT_STEP.NONE;
        }
    }

    /// <summary>
    /// Any exception during setup, such as a missing child name or a missing prefab, sets errFlag.
    /// That flag stops OnUpdateSub and makes OnOpened close the panel.
    /// </summary>
    protected override void LoadAPIData() {
        try {
            initLoadAPIData();
        } catch (Exception ){
            errFlag = true;
        }
    }

    /// <summary>
    /// When setup failed, the panel runs the close callback and cleanup, then deactivates itself.
    /// </summary>
    public override void OnOpened() {

        base.OnOpened();

        if( errFlag ){
            errReturnBack();
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Builds the panel from m_Recipe and m_EffectType, so init or initPieceGet must have set both
    /// first. It also requests the character list, which OnRewardEqiupmentModelLoaded uses to pick
    /// a mannequin.
    /// </summary>
    void initLoadAPIData() {
        // m_ConnectCount is raised before the request, and m_LoadSuccessCount is raised only when
        // a response arrives without an error.
        ++m_ConnectCount;

        Singleton<HTTPRequest2>.I.RequestAPI<CharaModels>(
            "/chara/list", 
            (CharaModels chara_model) => {
                
                if (chara_model.IsError()) {
                    LoadingErrorOccured(chara_model); 
                    return;
                }

                m_CharaModels = chara_model;

                ++m_LoadSuccessCount;
            }
        );


        // ノードの取得
        setChildObject();

        Transform recipeLocator;

        if( m_EffectType == RECIPE_EFFECT_TYPE.NONE ){
            m_rootTypeNormal.SetActive( true );
            m_rootTypeEffect.SetActive( false );

            recipeLocator = m_RecipeLocator;
            m_BackGround.SetActive( true );
            // -1 matches no piece index, so setPieceRenderer hides no owned piece in normal mode.
            m_getPieceNo = -1;

        }else{
            m_rootTypeNormal.SetActive( false );
            m_rootTypeEffect.SetActive( true );
            recipeLocator = m_RecipeAnmLocator;
            m_BackGround.SetActive( true );
        }

        // レシピ受け取ってきてモデルを生成する
        {
            // モデル生成
            m_BaseModel = (GameObject)GameObject.Instantiate(
                Resources.Load("Prefabs/UI/Recipe/"+m_Recipe.baseModel));

            m_BaseModel.transform.parent = recipeLocator;
            m_BaseModel.transform.ClearLocal();

            // モデル生成
            m_PiecesModel = (GameObject)GameObject.Instantiate(
                Resources.Load("Prefabs/UI/Recipe/"+m_Recipe.pieceModel));

            m_PiecesModel.transform.parent = recipeLocator;
            m_PiecesModel.transform.ClearLocal();

            // Normal mode draws on GUIOverClip and sets the advice window's landscape scale to 1.
            // Get mode draws on GUIModel, the layer the effects and the single piece also use, and
            // sets that scale to 2.
            if( m_EffectType == RECIPE_EFFECT_TYPE.NONE ){
                m_BaseModel.SetLayer( LayerMaskDef.GUIOverClip );
                m_PiecesModel.SetLayer( LayerMaskDef.GUIOverClip );
                _uIAdviceCharacterWindowLocator.gameObject.GetComponent<ScaleOrientationHandler>().landscapeLocalScale = new Vector3(1f, 1f, 1f);
            }else{
                m_BaseModel.SetLayer( LayerMaskDef.GUIModel );
                m_PiecesModel.SetLayer( LayerMaskDef.GUIModel );
                _uIAdviceCharacterWindowLocator.gameObject.GetComponent<ScaleOrientationHandler>().landscapeLocalScale = new Vector3(2f, 2f, 1f);
            }

            // A count mismatch only logs a warning. If the model has more children than the recipe
            // has pieces, setPieceRenderer indexes past the list, and LoadAPIData catches that as
            // an error.
            if( m_Recipe.pieces.Count != m_PiecesModel.transform.childCount ){
                Debug.LogWarning("レシピのピースとピースモデルの数が一致しません");
            }

            setPieceRenderer( m_Recipe, m_PiecesModel, m_getPieceNo );

            // Each piece child gets a 0.01 by 0.01 BoxCollider with zero depth.
            for ( int ii = 0 ; ii < m_PiecesModel.transform.childCount; ii++ ) {
                var bc = m_PiecesModel.transform.GetChild( ii ).gameObject.AddComponent<BoxCollider>();
                bc.size = new Vector3( 0.01f, 0.01f, 0.0f );
            }

            if ( m_Recipe.isCompleted ){
                m_TextTitle.text = m_Recipe.name;
            } else {
                // The recipe name stays hidden until the recipe is completed.
                m_TextTitle.text = " ？？？";
            }

            // The description uses the recipe's own info first, then the reward equipment's
            // description, and otherwise stays empty. The chosen text goes through DecodeString
            // again and is word-wrapped before display.
            string decEquiInfo = string.Empty;
            if (!string.IsNullOrEmpty(m_Recipe.recipeInfo)) {
                decEquiInfo = GameString.DecodeString(m_Recipe.recipeInfo);
            } else if (m_Recipe.isEquipmentReward) {
                decEquiInfo = (!string.IsNullOrEmpty(m_Recipe.equipment.desc)) ? GameString.DecodeString(m_Recipe.equipment.desc) : string.Empty;
            }
            m_TextEquip.text = m_TextEquip.GetComponent<TextWordWrapper> ().WrapText (GameString.DecodeString(decEquiInfo));
            // The hint is decoded in place on the recipe object, so later reads see the decoded
            // text.
            m_Recipe.hint = (!string.IsNullOrEmpty(m_Recipe.hint)) ? GameString.DecodeString(m_Recipe.hint) : string.Empty;

            m_CompDialog.SetActive( false );

            if( m_EffectType == RECIPE_EFFECT_TYPE.NONE ){
                
                // Example: 3 owned of 6 pieces shows "3/6".
                m_TextInfo.text = m_Recipe.PieceCompCount.ToString() + "/" + m_Recipe.pieces.Count.ToString();
                
                if( m_Recipe.isCompleted ){
                    m_TextInfo.gameObject.SetActive( false );
                    m_ImgComplete.SetActive( true );
                }else{
                    m_TextInfo.gameObject.SetActive( true );
                    m_ImgComplete.SetActive( false );
                }

                uIAdviceCharacterWindow.gameObject.SetActive(true);
                uIAdviceCharacterWindow.gameObject.SetLayer(LayerMaskDef.GUIOverClip);
                uIAdviceCharacterWindow.gameObject.transform.parent.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

            }else{
                // Get mode splits the count: TotalText shows only "/6", and UpText shows one less
                // than PieceCompCount. PieceCompCount already includes the new piece, so
                // effectUpNumber can raise the number by one.
                m_TextInfo.text = "/" + m_Recipe.pieces.Count.ToString();

                int piece_compCount_prev_back = m_Recipe.PieceCompCount - 1;

                // ブロックがバッと出てくるエフェクト用に色々初期化
                m_UpTextInfo.gameObject.SetActive( true );
                m_UpTextInfo.text = piece_compCount_prev_back.ToString();
                m_TextInfo.gameObject.SetActive( true );

                m_ImgComplete.SetActive( false );

                // Hides everything that effectCheck reveals later and shrinks the background for
                // its scale-up. The close button stays hidden until the animation or the tutorial
                // ends.
                m_EffectStep = EFFECT_STEP.START;

                m_BackButton.SetActive( false );

                m_TextEquip.gameObject.SetActive( false );
                m_BackGround.transform.localScale = new Vector3( 0.1f , 0.1f , 0.1f );
                m_BackGround.SetActive( false );
                m_TextTitle.gameObject.SetActive( false );
                m_TitleLocator.SetActive( false );

                // Places and scales the reward locator for the equipment type and sets which
                // masking sprites apply. Gloves get the mirrored z rotation; other types leave the
                // locator as it is.
                if( m_Recipe.isEquipmentReward ){ // アイテム登場エフェクト

                    switch( m_Recipe.equipment.GetEquipmentType() ){
                    case EQUIPMENT_TYPE.WEAPON:
                        if( WeaponParameter.GetWeaponTypeByName( m_Recipe.equipment.model ) == WeaponParameter.TYPE.GLOVE ){
                            m_EquipModelLocator.gameObject.transform.localRotation  = Quaternion.Euler(-45f, 90f, -65f);   
                        }else{
                            m_EquipModelLocator.gameObject.transform.localRotation  = Quaternion.Euler(-45f, 90f, 65f);   
                        }

                        m_EquipModelLocator.gameObject.transform.localPosition      = new Vector3(-4f,-5f,-1f);   
                        m_EquipModelLocator.gameObject.transform.localScale         = new Vector3(40f, 40f, 40f);

                        m_UpperMaskingSprite.SetActive(false);
                        m_LowerMaskingSprite.SetActive(false);
                        break;
                    case EQUIPMENT_TYPE.HEAD:
                        m_EquipModelLocator.gameObject.transform.localRotation  = Quaternion.Euler(0f, 220f, 0f);   
                        m_EquipModelLocator.gameObject.transform.localPosition  = new Vector3(-4f,-190f,-1f);   
                        m_EquipModelLocator.gameObject.transform.localScale     = new Vector3(120f, 120f, 120f);

                        m_UpperMaskingSprite.SetActive(false);
                        m_LowerMaskingSprite.SetActive(true);
                        break;
                    case EQUIPMENT_TYPE.BODY:
                        m_EquipModelLocator.gameObject.transform.localRotation  = Quaternion.Euler(0f, 180f, 0f);   
                        m_EquipModelLocator.gameObject.transform.localPosition  = new Vector3(-4f,-55f,-1f);   
                        m_EquipModelLocator.gameObject.transform.localScale     = new Vector3(65f, 65f, 65f);

                        m_UpperMaskingSprite.SetActive(true);
                        m_LowerMaskingSprite.SetActive(true);
                        break;
                    default:
                        break;
                    }
                }

                // Creates the single animated piece for m_getPieceNo.
                initGetPiece();

                // エキップメントがある場合は、リソースまで読み込む
                if( m_Recipe.isEquipmentReward ){
                    List<LoadCommand> rs = new List<LoadCommand>();
                    if( m_Recipe.equipment.GetEquipmentType() == EQUIPMENT_TYPE.HEAD ){
                        rs.Add( new LoadCommand( m_Recipe.equipment.model.Replace( "%s", "m1" ) ,m_Recipe.equipment.modelVersion, false));
                        rs.Add( new LoadCommand( m_Recipe.equipment.model.Replace( "%s", "m2" ) ,m_Recipe.equipment.modelVersion, false));
                        rs.Add( new LoadCommand( m_Recipe.equipment.model.Replace( "%s", "m3" ) ,m_Recipe.equipment.modelVersion, false));
                        rs.Add( new LoadCommand( m_Recipe.equipment.model.Replace( "%s", "f1" ) ,m_Recipe.equipment.modelVersion, false));
                        rs.Add( new LoadCommand( m_Recipe.equipment.model.Replace( "%s", "f2" ) ,m_Recipe.equipment.modelVersion, false));
                        rs.Add( new LoadCommand( m_Recipe.equipment.model.Replace( "%s", "f3" ) ,m_Recipe.equipment.modelVersion, false));
                    }else{
                        rs.Add( new LoadCommand( m_Recipe.equipment.model ,m_Recipe.equipment.modelVersion, false));
                    }
                    Singleton<ResourceManager>.I.Load( rs,(System.Collections.Generic.Dictionary <string,ResourceHolder> resources) =>{
                        OnRewardEqiupmentModelLoaded( resources );
                    } );
                }

                // The tutorial runs only for recipe id 1 when its first piece is obtained. The
                // advice window is moved to the GUIRecipe layer and 50 units forward in z for it.
                if( m_Recipe.id == 1 && m_Recipe.PieceCompCount == 1 ){
                    tutorialFlag = true;
                    uIAdviceCharacterWindow.gameObject.SetActive(true);
                    uIAdviceCharacterWindow.gameObject.SetLayer(LayerMaskDef.GUIRecipe);
                    uIAdviceCharacterWindow.gameObject.transform.parent.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 50.0f);
                }
            }
        }

        // Initializes the advice window, then asks for the hidden state. HintDialog skips this for
        // completed recipes.
        uIAdviceCharacterWindow.Init();

        // デフォルト表示
        HintDialog(false);
    }

    bool                        tutorialFlag    = false;

    /// <summary>
    /// Called by name through Invoke in effectCheck, so the method name must match that string.
    /// </summary>
    void EnableLoadingIndicator()
    {
        m_LoadingIndicator.renderer.enabled = true;
    }

    /// <summary>
    /// Builds the reward model once the resources arrive. A weapon instantiates the loaded asset
    /// directly; if it is missing, an empty object is made and the method returns before the
    /// parenting and indicator steps below. Head and body use the EquipmentDetailModel prefab with
    /// a mannequin picked by the equipment gender from the character list. Only the matching head
    /// or body slot is filled.
    /// </summary>
    void OnRewardEqiupmentModelLoaded( Dictionary<string,ResourceHolder>  resources )
    {
        EQUIPMENT_TYPE type = m_Recipe.equipment.GetEquipmentType();
        switch( type ){
        case EQUIPMENT_TYPE.WEAPON:
            if (resources == null || !resources.ContainsKey( m_Recipe.equipment.model ) || resources[m_Recipe.equipment.model] == null ) {
                m_EquipModel = new GameObject();
                return;
            } else {
                m_EquipModel = (GameObject)GameObject.Instantiate(resources[m_Recipe.equipment.model].Resource);
            }
            break;
        case EQUIPMENT_TYPE.HEAD:
        case EQUIPMENT_TYPE.BODY:
            m_EquipModel = (GameObject)GameObject.Instantiate( Resources.Load("Prefabs/UI/EquipmentDetailModel") );
            EquipmentDetailModel detailModel = m_EquipModel.GetComponent<EquipmentDetailModel>();
            EquipmentModel headEquipment = (type == EQUIPMENT_TYPE.HEAD) ? m_Recipe.equipment : null;
            EquipmentModel bodyEquipment = (type == EQUIPMENT_TYPE.BODY) ? m_Recipe.equipment : null;

            detailModel.Init();
            detailModel.SetModelInfo( 
                                     CharaModel.GetMannequinModel( (GENDER)m_Recipe.equipment.gender, m_CharaModels ), 
                                     null,
                                     headEquipment == null ? null : headEquipment.ToHeadModel(),
                                     bodyEquipment == null ? null : bodyEquipment.ToBodyModel(),
                                     WeaponParameter.TYPE.NONE );

            // Each object loaded by the detail model gets a MaskedObject component.
            detailModel.StartLoad( EQUIPMENT_TYPE.HEAD, LayerMaskDef.GUIModel, obj =>{
                obj.AddComponent<MaskedObject>();
            });

            break;
        }


        m_EquipModel.transform.parent = m_EquipModelLocator;
        m_EquipModel.transform.ClearLocal();
        m_EquipModel.SetLayer( LayerMaskDef.GUIModel );

        // The model is kept hidden until effectCheck shows the locator after the completion
        // effect. If effectCheck has already shown it, it stays visible.
        if( m_BaseModel != null && m_BaseModel.activeSelf ){
            m_EquipModelLocator.gameObject.SetActive(false);
        }

        m_LoadingIndicator.SetActive( false );
    }

    /// <summary>
    /// Loads the prefab named after the piece model plus the two-digit piece index, for example
    /// "parts_06" with index 3 gives "Prefabs/UI/Recipe/parts_06_03". It copies the material of the
    /// first piece child, trying the SkinnedMeshRenderer first and then any renderer. The copy gets
    /// the color or the gray shader based on completion and is shared by all piece children.
    /// </summary>
    void initGetPiece(){
        // 単体のピースモデル作成
        m_GetPiece = (GameObject)GameObject.Instantiate(
            Resources.Load("Prefabs/UI/Recipe/"+m_Recipe.pieceModel+"_"+string.Format("{0:00}",m_getPieceNo )));

        m_GetPiece.transform.parent = m_PiecesModel.transform;
        m_GetPiece.transform.localPosition = Vector3.zero;
        m_GetPiece.transform.localScale = Vector3.one;
        m_GetPiece.SetLayer( LayerMaskDef.GUIModel );

        // シェーダーを切り替える　単体ピースモデルのマテリアル取得
        Shader texShader = Shader.Find("Unlit/Texture");
        Shader grayShader = Resources.Load("Shaders/Mobile-UnlitGrayScaled") as Shader;

        Material material = null;
        for (int i=0; i<m_GetPiece.transform.childCount; i++) {
            var child = m_GetPiece.transform.GetChild(i).gameObject;
            if ( child != null && child.name.StartsWith( PIECE_HEADER ) ) {
                var branchRenderer = child.GetComponent<SkinnedMeshRenderer>();
                if ( branchRenderer != null ) {
                    // A new Material is made from the shared one, so the shader change does not
                    // alter the prefab's asset material.
                    material = new Material(branchRenderer.sharedMaterial);
                    break;
                }
            }
        }

        if ( material == null ) {
            for (int i=0; i<m_GetPiece.transform.childCount; i++) {
                var child = m_GetPiece.transform.GetChild(i).gameObject;
                if ( child.name.StartsWith( PIECE_HEADER ) && child.renderer != null && child.renderer.sharedMaterial != null ) {
                    material = new Material(child.renderer.sharedMaterial);
                    break;
                }
            }
        }

        // ピースモデルのシェーダーを切り替える
        if ( material != null ) {
            if ( m_Recipe.isCompleted ){
                material.shader = texShader;
            } else {
                material.shader = grayShader;
            }

            // 色付きのピースだけレンダラーを書き換える
            for ( int ii = 0 ; ii < m_GetPiece.transform.childCount; ii++ ) {
                if( m_GetPiece.transform.GetChild( ii ).gameObject.name.StartsWith( PIECE_HEADER ) ) {
                    m_GetPiece.transform.GetChild( ii ).gameObject.renderer.sharedMaterial = material;
                }
            }
        }

        // テクスチャの差し替え
        LoadImage( m_Recipe.pieceTexture, m_GetPiece, "parts00_u");
    }

    /// <summary>
    /// Looks up the text, image and button objects by fixed child paths under the root of the
    /// current mode. A missing name throws, and LoadAPIData catches it. m_UpTextInfo exists only in
    /// get mode; effectUpNumber, the only user of it, runs only there.
    /// </summary>
    void setChildObject(){
        GameObject rootType;
        if( m_EffectType == RECIPE_EFFECT_TYPE.NONE ){
            rootType = m_rootTypeNormal;
        }else{
            rootType = m_rootTypeEffect;
        }
        m_BackGround = rootType.transform.FindChild("Background").gameObject;
        m_BackButton = rootType.transform.FindChild("ButtonClose").gameObject;

        if( m_EffectType == RECIPE_EFFECT_TYPE.NONE ){
            m_TextInfo = rootType.transform.FindChild("CompleteInfo").gameObject.transform.FindChild("text").GetComponent<TextMesh>();
            m_UpTextInfo = null;
        }else{
            m_TextInfo   = rootType.transform.FindChild("CompleteInfo").gameObject.transform.FindChild("text").gameObject.transform.FindChild("TotalText").GetComponent<TextMesh>();
            m_UpTextInfo = rootType.transform.FindChild("CompleteInfo").gameObject.transform.FindChild("text").gameObject.transform.FindChild("UpText").GetComponent<TextMesh>();
        }

        m_TextTitle  = rootType.transform.FindChild("Background").gameObject.transform.FindChild("TitleLocator").gameObject.transform.FindChild("TextTitle").GetComponent<TextMesh>();
        m_ImgComplete = rootType.transform.FindChild("CompleteInfo").gameObject.transform.FindChild("Img").gameObject;
        m_TextEquip = rootType.transform.FindChild("Background").gameObject.transform.FindChild("TitleLocator").gameObject.transform.FindChild("TextEquip").GetComponent<TextMesh>();
        m_TextEquipWrapper = m_TextEquip.GetComponent<TextWordWrapper>();
        m_TitleLocator = rootType.transform.FindChild("Background").gameObject.transform.FindChild("TitleLocator").gameObject;
    }

    GameObject                  m_Effect1       = null;
    GameObject                  m_Effect2       = null;
    GameObject                  m_GetPiece      = null;

    // ピース入れ替え系の関数
    private void setPieceRenderer( RecipeModel recipeModel, GameObject pieceModel, int effectPieceIndex ){

        if( recipeModel.pieces.Count != pieceModel.transform.childCount ){
            Debug.LogWarning("レシピのピースとピースモデルの数が一致しません");
        }

        LoadImage( recipeModel.pieceTexture, pieceModel, "parts00_u");
        LoadImage( recipeModel.pieceSideTexture, pieceModel, "parts01_u");
        
        Shader texShader = Shader.Find("Unlit/Texture");
        Shader grayShader = Resources.Load("Shaders/Mobile-UnlitGrayScaled") as Shader;
        Material material = new Material(pieceModel.transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().sharedMaterial);

        // 完成しているかしていないかで処理を変える
        if( recipeModel.isCompleted ){
            // 完成
            material.shader = texShader;
        }else{
            // 未完成
            material.shader = grayShader;
        }

        // 色の表示
        for ( int ii = 0 ; ii < pieceModel.transform.childCount; ii++ ) {
            if( recipeModel.pieces[ii].isHaving ){

                if ( ii == effectPieceIndex ) {
                    pieceModel.transform.GetChild( ii ).gameObject.renderer.enabled = false;
                } else {
                    pieceModel.transform.GetChild( ii ).gameObject.renderer.enabled = true;
                    pieceModel.transform.GetChild( ii ).gameObject.renderer.sharedMaterial = material;
                }

            }else{
                pieceModel.transform.GetChild( ii ).gameObject.renderer.enabled = false;
            }
        }
    }

    /// <summary>
    /// Runs the close callback and then the normal cleanup through OnEscape.
    /// </summary>
    void errReturnBack(){
        if( OnCloseCallback != null ) 
            OnCloseCallback();
        OnEscape ();
    }

    // 1ボタン版
    public void init( RecipeModel recipeModel, System.Action oncomplete, bool bgMaskEnable=false ){

        m_Recipe = recipeModel;
        m_EffectType = RECIPE_EFFECT_TYPE.NONE;
        bgMask.SetActive( bgMaskEnable );
        OnCloseCallback = () => {
            if (oncomplete != null) {
                oncomplete();
            }
        };

        OpenPanel( "UpIn", true );
    }

    RecipeModel                 m_Recipe            = null;
    CharaModels                 m_CharaModels       = null;
    GameObject                  m_BaseModel         = null;
    GameObject                  m_PiecesModel       = null;
    GameObject                  m_EquipModel        = null;


    [SerializeField]
    private Transform           m_RecipeLocator         = null;

    [SerializeField]
    private Transform           m_RecipeAnmLocator      = null;

    [SerializeField]
    private Transform           m_EquipModelLocator     = null;

    [SerializeField]
    private GameObject          m_UpperMaskingSprite    = null;

    [SerializeField]
    private GameObject          m_LowerMaskingSprite    = null;

    [SerializeField]
    private GameObject          m_LoadingIndicator      = null;

    /// <summary>
    /// Index of the piece being obtained in get mode; -1 in normal mode.
    /// </summary>
    int                         m_getPieceNo    = 0;

    // アイテム獲得系
    public void initPieceGet( RecipeModel recipeModel, int getPieceNo, System.Action oncomplete ){

        if( Singleton<Sounds>.I.m_BGMPlayer.isPlaying ) {
            Singleton<Sounds>.I.FadeOutBGM(1f);
        }

        m_Recipe         = recipeModel;
        m_EffectType     = RECIPE_EFFECT_TYPE.GET;
        m_getPieceNo     = getPieceNo;


        OnCloseCallback = () => {
            if (oncomplete != null) {
                oncomplete();
            }
        };

        OpenPanel( "None", true );

    }

    /// <summary>
    /// Chosen in the START step and read again by the BGM restart check.
    /// </summary>
    string playSePath = string.Empty;

    // 画像を差し替える
    public void LoadImage( string textureName, GameObject pieceModel, string targetMaterial ){

        ImageSuccess onSuccess = delegate(Texture2D image, string image_path) {
            if (pieceModel == null) {
                return;
            }
            for (int i=0; i<pieceModel.transform.childCount; i++) {
                if ( pieceModel.transform.GetChild(i).gameObject.name.StartsWith( PIECE_HEADER ) ) {
                    int materialLength = pieceModel.transform.GetChild(i).gameObject.renderer.sharedMaterials.Length;
                    for (int j=0; j<materialLength; j++) {
                        if ( pieceModel
                                .transform.GetChild(i).gameObject
                                .renderer.sharedMaterials[j].name.StartsWith( targetMaterial )){
                                
                            pieceModel.transform
                                      .GetChild(i).gameObject
                                      .renderer.sharedMaterials[j].mainTexture = image;
                            break;
                        }
                    }
                }
            }
        };

        ImageFail onFail = (www) => {
            Debug.Log(("LoadImage() encountered error : " + www.error));
        };

        Singleton<HTTPRequest2>.I.LoadImage( textureName, onSuccess, onFail, 0f, false );
    }

    protected override void PlayOpenAnimation(string animationName)
    {
        base.PlayOpenAnimation(animationName);
        EX2D_GUITransition.ExecAnimation(gameObject, animationName);
    }

    protected override void PlayCloseAnimation(string animationName)
    {
        Debug.Log("PlayClose ="+animationName);
        base.PlayCloseAnimation(animationName);
        EX2D_GUITransition.ExecAnimation(gameObject, animationName);
    }

    /// <summary>
    /// Only the close button is handled, and it runs the normal cleanup.
    /// </summary>
    public override void OnButtonPressed(EX2D_Button iButton)
    {
        base.OnButtonTouched(iButton);

        string mdlName = iButton.name;

        switch ( mdlName ) {
        case "ButtonClose":
            OnEscape();
            break;
        }
    }

    // とじる時の破棄処理
    public override void OnEscape(){

        if( m_BaseModel != null ){
            GameObject.Destroy(m_BaseModel);
            m_BaseModel = null;
        }

        if( m_EquipModel != null ){
            GameObject.Destroy(m_EquipModel);
            m_EquipModel = null;
        }

        // Destroys each child of the pieces model before the model itself, which includes the
        // single piece and any effects parented there.
        if( m_PiecesModel != null ){
            for(int i=0;i<m_PiecesModel.transform.childCount;i++){
                GameObject.Destroy(m_PiecesModel.transform.GetChild(i).gameObject);
            }
            GameObject.Destroy(m_PiecesModel);
            m_PiecesModel = null;
        }

        if( m_GetPiece != null ){
            GameObject.Destroy(m_GetPiece);
        }

        if( m_Effect1 != null ){
            GameObject.Destroy(m_Effect1);
        }
        
        _ClosePanel();
    }

    public RecipeModel                      Recipe          { get { return m_Recipe; }
    }
        





    // デバック用 レシピ取得
    public static void DebugSetRecipeModel( int dropPieceNo, int pieceNum, ref RecipeModel setRecipeModel, ref int setDropPieceNo ){

        // ブロックモデルはパーツ数で分けられていること
        int[] arrayPieceNum = new int[]{ 4, 6, 8};

        if( dropPieceNo >= pieceNum ) {
            Debug.LogError("pieceNum("+pieceNum+")=< dropPieceNo("+dropPieceNo+")");
            return;
        }

        if( Array.IndexOf( arrayPieceNum , pieceNum ) == -1 ) {
            Debug.LogError("pieceNum="+pieceNum+",setDropPieceNo="+setDropPieceNo);
            return;
        }

        setRecipeModel = new RecipeModel();
        
        setRecipeModel.baseModel = "base_box";
        setRecipeModel.pieceModel = "parts_0"+pieceNum;
        setRecipeModel.pieceTexture = "re_w_r_1040_01";

        setRecipeModel.pieces = new List<RecipePieceModel>();

        // Pieces 0 to dropPieceNo are owned. Example: pieceNum 6 with dropPieceNo 2 owns pieces 0,
        // 1 and 2 of "parts_06" and is not completed.
        for( int ii = 0; ii < pieceNum; ii++ ){
            RecipePieceModel piece = new RecipePieceModel();
            piece.id = ii+1;
            piece.no = ii;
            if( ii <= dropPieceNo )
                piece.isHaving = true;
            else
                piece.isHaving = false;
            setRecipeModel.pieces.Add( piece );
        }

        // The recipe counts as completed only when the dropped piece is the last one.
        if( dropPieceNo == pieceNum-1 ){
            setRecipeModel.isCompleted = true;
        }

        setRecipeModel.equipment = new EquipmentModel();
        setRecipeModel.equipment.name = "Sample Reward";
        setRecipeModel.name = "Sample";
        
        // The %s in the model name is what the head branch of initLoadAPIData replaces to build
        // its six load names.
        setRecipeModel.equipment.model = "h_%s_1018_01_1";
        setRecipeModel.equipment.modelVersion = 1;
        setRecipeModel.equipment.position = 2;

        setRecipeModel.equipment.gender = 2;
    }
}
