/*
 * Base MonoBehaviour for 2D GUI screens. It tracks an open/close state, turns touch or mouse input
 * into a per-frame phase, and raycasts through GUICamera to find EX2D_Button objects. It then
 * dispatches press-begin, long-press, press and back-key handling to the buttons and to virtual
 * hooks. Screens open either at once through Open, or through OpenPanel, which pushes onto the
 * GUIManager stack and blocks input while a coroutine waits on the load counters that LoadAPIData
 * and LoadingErrorOccured feed, then calls ShowPanel. Both paths end in OnOpened, which enables
 * input. Closing goes through Close, or ClosePanel → Save → _ClosePanel. A static button lock,
 * cleared in LateUpdate, is shared by every controller.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EX2D_GUIController : MonoBehaviour, IGUIMenu {

    /// <summary>
    /// Lifecycle used here: Closed → Opening (only when an open animation name other than "None" is
    /// given) → Opened in OnOpened; Opened → Closing (named close animation) → Closed. Opening and
    /// Closing count as moving, which blocks button presses and the back key.
    /// </summary>
    public enum State {
        Idle,
        Opening,
        Opened,
        Closing,
        Closed,
    }

    public enum Type {
        Menu,
        Popup,
    }

    public Type type;

    /// <summary>
    /// Starts Closed and only becomes Opened through Open, ShowPanel or OnOpened.
    /// </summary>
    private State currentState = State.Closed;

    // register these camera in inspector
    public Camera GUICamera;
 
    public Camera GUIClipCamera;

    public LayerMask GUILayerMask;

    public State CurrentState {
        get { return currentState; }
    }

    private bool m_ControllerEnabled = false;

    /// <summary>
    /// Set by OpenPanel and cleared only by OnOpened. While it is true, the ControllerEnabled
    /// setter stores false whatever it is given, so ShowDialog's re-enable callback cannot turn
    /// input on before the panel's data has loaded.
    /// </summary>
    private bool forceControllerDisable = false;

    public bool ControllerEnabled {
        get {
            return m_ControllerEnabled;
        }
        // OnOpened writes m_ControllerEnabled directly, so it is the one place that bypasses this
        // gate.
        set {
            if (forceControllerDisable)
                m_ControllerEnabled = false;
            else
                m_ControllerEnabled = value;
        }
    }

    /// <summary>
    /// Has effect only when the loaded scene is "Battle". Open and OpenPanel then lock
    /// InputManager's input with this controller as owner, and OnClosed or _ClosePanel unlock it.
    /// </summary>
    public bool needInputBlockInGame;

    /// <summary>
    /// Lets OnUpdateSub keep running while the controller is disabled, without any touch
    /// processing.
    /// </summary>
    protected bool EnableUpdateSub = false;

    /// <summary>
    /// Gates both the Escape key check at the end of CheckTouch and the base OnEscape.
    /// </summary>
    public bool BackKeyEnabled = false;

    public int ScrollViewLength = 0;

    public OnCloseCallBackDelegate OnCloseCallback;

    /// <summary>
    /// OnEscape forwards a back action as a press of this object's EX2D_Button through
    /// OnButtonPressed, and does nothing while it is null.
    /// </summary>
    private GameObject dummyBackKeyButton = null;

    /// <summary>
    /// Set by the payload overload of Open. Close and _ClosePanel pass it to Destroy and null it,
    /// so the controller owns this object from Open until closing.
    /// </summary>
    protected UnityEngine.Object payloadObject = null;

    public string TitleText = string.Empty;

    public bool IsShowTitle = false;

    /// <summary>
    /// When true, OpenPanel pushes this controller onto the GUIManager stack, and OnClosed or
    /// _ClosePanel pop it. Open does not push.
    /// </summary>
    [SerializeField]
    private bool m_UsingGUIStack = true;

    /// <summary>
    /// Consumed once by ShowTipsWebviewIfNeeded, which clears both after opening the web view.
    /// </summary>
    protected string m_TipsURL = string.Empty;
    protected string m_TipsTitle = string.Empty;

    /// <summary>
    /// Set on every accepted Began. Nothing in this class reads it afterwards.
    /// </summary>
    protected Vector3 mBeginInputPosition = Vector3.zero;
    /// <summary>
    /// Screen position from the previous CheckTouch. It is the base for move deltas and the
    /// reference the mouse path compares against to detect movement.
    /// </summary>
    protected Vector3 mPrevInputPosition = Vector3.zero;
    /// <summary>
    /// Name of the button hit when the press began. A release only counts as a press if it lands on
    /// a button with the same name.
    /// </summary>
    protected string mBeginInputButton = string.Empty;
    /// <summary>
    /// Button currently held. It is cleared on release, on a fired long press, when a long-press
    /// check finds the pointer off the button, and on close.
    /// </summary>
    protected EX2D_Button mPressedButton = null;

    /// <summary>
    /// Reset to Stationary at the start of every CheckTouch, so a frame with no input change reads
    /// as Stationary.
    /// </summary>
    public TouchPhase InputPhase = TouchPhase.Ended;    // シーン単位の入力フェーズ

    /// <summary>
    /// Time of the last accepted Began or press. It drives the 0.2 s tap debounce and the 0.8 s
    /// long-press threshold.
    /// </summary>
    private float mTapTime = 0;

    /// <summary>
    /// Set by OnOpened. The next touch frame, or the next mouse drag frame, is reported as Began
    /// instead of its real phase, so a finger or button already held when the screen opens starts a
    /// fresh press rather than continuing one.
    /// </summary>
    private bool onControllerStartingFrame = false;

    public State GetState() {
        return currentState;
    }

    public bool IsMoving() {
        // Used to refuse presses and back-key handling during open or close animations.
        return ((currentState == State.Opening) || (currentState == State.Closing));
    }

    /// <summary>
    /// Editor-only outline: aspect below 1 means the GUI camera is taller than wide, so the box is
    /// drawn portrait, otherwise landscape.
    /// </summary>
    void OnDrawGizmos() {
        if (Singleton<GUIManager>.I != null && Singleton<GUIManager>.I.GUICamera != null) {
            if (Singleton<GUIManager>.I.GUICamera.aspect < 1) {
                Gizmos.DrawWireCube(transform.position, new Vector3(450, 800, 1));
            } else {
                Gizmos.DrawWireCube(transform.position, new Vector3(800, 450, 1));
            }
        }
    }

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    public virtual void Update() {
        // Touch dispatch only runs while input is enabled. EnableUpdateSub alone gives OnUpdateSub
        // without touch handling.
        if (ControllerEnabled) {
            CheckTouch();
            OnUpdateSub();
        }
        else if (EnableUpdateSub) {
            OnUpdateSub();
        }
    }

    // GUI上のボタンが連続で押されるのを禁止する
    private void LateUpdate()
    {
        // m_IsButtonLocked is static, so once any controller sets it, presses, long presses and
        // Escape are refused in every controller until this LateUpdate clears it at the end of the
        // frame.
        m_IsButtonLocked = false;
    }

    /// <summary>
    /// 画面のタッチイベント取得と各画面イベントへのディスパッチ
    /// </summary>
    protected void CheckTouch()
    {
        // Phase derivation: on touch devices the first touch's own phase is used. With a mouse,
        // button-down gives Began, a changed position while held gives Moved, and button-up gives
        // Ended. Any other frame stays Stationary, which is what long-press detection watches for.
        InputPhase = TouchPhase.Stationary;

        Vector3 inputPosition;
        if (Input.touchCount > 0) {
            Touch touch = Input.GetTouch(0);
            inputPosition = touch.position;
            if (onControllerStartingFrame == false) {
                InputPhase = Input.GetTouch(0).phase;
            }
            else {
                InputPhase = TouchPhase.Began;
                // Seeding the previous position with the current one makes the first delta after
                // opening zero.
                mPrevInputPosition = inputPosition;
            }
            onControllerStartingFrame = false;
        }else {
            if (Input.GetMouseButtonDown(0)) {
                InputPhase = TouchPhase.Began;
                // Seeding here means the Moved check below compares equal in the same frame, so a
                // click that also moved stays Began.
                mPrevInputPosition = Input.mousePosition;
            }
	    
            if (mPrevInputPosition != Input.mousePosition && Input.GetMouseButton(0)) {
                if (onControllerStartingFrame == false) {
                    InputPhase = TouchPhase.Moved;
                }else {
                    InputPhase = TouchPhase.Began;
                    mPrevInputPosition = Input.mousePosition;
                    onControllerStartingFrame = false;
                }
            }
	    
            // Checked last, so a release frame reports Ended even if the mouse also moved.
            if (Input.GetMouseButtonUp(0)) {
                InputPhase = TouchPhase.Ended;
            }
            inputPosition = Input.mousePosition;
        }
       
        if (InputPhase == TouchPhase.Began) {
            // Repeated taps are dropped entirely, including OnTouchBegan. Example: an accepted tap
            // at 10.00 s and a new one at 10.15 s gives 0.15 < 0.2, so the second is ignored and
            // mTapTime stays at 10.00.
            if (Time.time - mTapTime < 0.2f) {
                return; // Tapには時間制限を設ける
            }

            // フェードアニメーション中の場合終了
            if (Singleton<GUIBgManager>.I != null && Singleton<GUIBgManager>.I.IsFading && gameObject.layer != LayerMask.NameToLayer("Dialog")) {
                return;
            }

            mBeginInputPosition = inputPosition;
            mBeginInputButton = string.Empty;
            mTapTime = Time.time;

            Ray ray = GUICamera.ScreenPointToRay(inputPosition);
            RaycastHit hit;
            // 3000 is the ray's maximum distance, and only colliders in GUILayerMask are hit.
            if (Physics.Raycast(ray, out hit, 3000, GUILayerMask.value)) {
                EX2D_Button touchedButton = hit.collider.gameObject.GetComponent<EX2D_Button>();

                if (touchedButton != null) {
                    if (touchedButton.ButtonEnable) {
                        // The button must name this screen as its callback class and sit under
                        // that object in the hierarchy. A button from another screen under the ray
                        // therefore does not start a press here.
                        if (touchedButton.CallBackClass.name == gameObject.name) { //CallBackClass check
                            if (touchedButton.transform.IsChildOf(touchedButton.CallBackClass.transform)) { //callBack check
                                mBeginInputButton = touchedButton.name;
                                mPressedButton = touchedButton;
						
								// pressScale only decides whether to animate. During a tutorial
								// step with no target, or with a different target button, it falls
								// back to DefaultScale, which suppresses feedback for unrelated
								// buttons.
								Vector3 pressScale = mPressedButton.PressedScale;
								if (Singleton<UITutorialManager>.I != null && Singleton<UITutorialManager>.I.Current != null) {	// チュートリアル制御内容反映
									if (string.IsNullOrEmpty(Singleton<UITutorialManager>.I.Current.targetButtonName)) {	// チュートリアルの途中で入力オフ時は
										pressScale = mPressedButton.DefaultScale;	// 押してもフィードバックを返さない
									}
									else if (!mBeginInputButton.Equals(Singleton<UITutorialManager>.I.Current.targetButtonName)) {	// 関係ないボタンは
										pressScale = mPressedButton.DefaultScale;	// 押してもフィードバックを返さない
									}
								}

								// Target is DefaultScale times PressedScale per axis. For example,
								// default (1,1,1) and pressed (0.9,0.9,1) tween to (0.9,0.9,1)
								// over 0.1 s.
								if (pressScale != Vector3.one) {
									Vector3 d = mPressedButton.DefaultScale;
									iTween.ScaleTo(mPressedButton.gameObject, new Vector3(d.x * touchedButton.PressedScale.x, d.y * touchedButton.PressedScale.y, d.z * touchedButton.PressedScale.z), 0.1f);
                                }

								if (mPressedButton.CallBackClass.name == this.name) {
									mPressedButton.OnTouchBeganCallBack();
								}
                            }
                        }
                    }
                }
            }

            // 押されたときにすぐ反応する場合は、overrideでこの処理を呼ばなくしてください
            OnTouchBegan(inputPosition);
        }else if (InputPhase == TouchPhase.Moved) {
            // Delta is in GUI-camera world units. For example, screen positions (100,200) then
            // (110,200) yield the world-space offset between those two points.
            Vector3 prevPos = GUICamera.ScreenToWorldPoint(mPrevInputPosition);
            Vector3 currentPos = GUICamera.ScreenToWorldPoint(inputPosition);
            Vector3 deltaPos = currentPos - prevPos;
            OnTouchMoved(inputPosition, deltaPos);
        }else if (InputPhase == TouchPhase.Stationary) {
            // Long press needs a held button with LongTapDetect and no lock this frame. The ray
            // must still hit that same button, and more than 0.8 s must have passed since press
            // start. Pressed at 5.0 s and still held at 5.9 s fires once.
            if ((mPressedButton) && (mPressedButton.LongTapDetect) && m_IsButtonLocked == false)
            {
                //Check hit and mPressedButton
                Ray ray = GUICamera.ScreenPointToRay(inputPosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, 3000, GUILayerMask.value)) 
                {
                    EX2D_Button touchedButton = hit.collider.gameObject.GetComponent<EX2D_Button>();
					// Landing on nothing or on a non-button clears mPressedButton, which cancels
					// both the long press and the later release press.
					if (touchedButton != null && touchedButton.transform.IsChildOf(touchedButton.CallBackClass.transform)) {
                        if (hit.transform == mPressedButton.transform && Time.time - mTapTime > 0.8f) {
                            // ボタンを長押し中の場合にすぐここを実行するのを防止する
                            m_IsButtonLocked = true;
                            
                            //long tap detect
                            touchedButton.OnButtonLongPressedCallBack();
                            if (mPressedButton && (mPressedButton.PressedScale != Vector3.one)) {
                                mPressedButton.gameObject.transform.localScale = mPressedButton.DefaultScale;
                            }
                            // Clearing the button after a long press sends the eventual release to
                            // the buttonless Ended branch, so no normal press fires as well.
                            mPressedButton = null;
                        }
                    }else {
                        mPressedButton = null;
                    }
                }else {
                    mPressedButton = null;
                }
            }
        }else if (InputPhase == TouchPhase.Ended && mPressedButton) {
            // OnTouchEnded runs first, and returning false from an override vetoes the button
            // press. The scale is still restored below.
            bool isExecuted = OnTouchEnded(inputPosition);
            //Check hit and mPressedButton
            if (isExecuted && m_IsButtonLocked == false) {         
                Ray ray = GUICamera.ScreenPointToRay(inputPosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, 3000, GUILayerMask.value)) {
					EX2D_Button touchedButton = hit.collider.gameObject.GetComponent<EX2D_Button>();
					// Press conditions: same button name as at Began, owned by its callback class,
					// enabled both as a button and as a component, and the screen not animating.
					// Sliding off the button before release cancels it.
					if (touchedButton != null && touchedButton.name == mBeginInputButton && touchedButton.transform.IsChildOf(touchedButton.CallBackClass.transform) && //callback　check
	                   ((touchedButton.ButtonEnable) && IsMoving() == false && touchedButton.enabled)) {
						if (touchedButton.CallBackClass.name == this.name) { 
							// フェードアニメーション中はダイアログ以外受け付けない
							if ((Singleton<GUIBgManager>.I != null && Singleton<GUIBgManager>.I.IsFading == false) || gameObject.layer == LayerMask.NameToLayer("Dialog")) {
								// ボタンが押下されたらTrueを保存
								m_IsButtonLocked = true;

								// Refreshing the tap time makes a new tap within 0.2 s of a press
								// ignored.
								mTapTime = Time.time;
						 
								// 戻るボタンは「OnEscape」内でトランジションを掛ける
								if (touchedButton.name == "Back") {
		                            OnEscape();
								} else {
		                            // タッチ終了時
	                                touchedButton.OnButtonPressedCallBack();
								}
							}
						}
					}
                }
            }

            if (mPressedButton && (mPressedButton.PressedScale != Vector3.one)) {
                // Runs whether or not the press fired, so a cancelled or vetoed press still
                // springs back over 0.2 s.
                iTween.ScaleTo(mPressedButton.gameObject, mPressedButton.DefaultScale, 0.2f);
            }
            mPressedButton = null;
        }
        else if ((InputPhase == TouchPhase.Ended) && (mPressedButton == null)) {
            // ButtonでないTouch終了時
            OnTouchEnded(inputPosition);
        }

        // Stored every frame so the next Moved delta and the next mouse movement check compare
        // against this frame.
        mPrevInputPosition = inputPosition;
        
        // A press accepted this frame already set the lock, so the Escape handling below is
        // skipped for the frame.
        if (IsButtonLocked) // ボタンが押下され、次のクエストへの遷移中に前画面にてエスケープキーが押される不具合を防ぐ
            return;
        
        //端末の「戻る」ボタンが押されたとき処理
        if (!BackKeyEnabled) return;
        if (IsMoving()) return;

        // Escape sets the shared lock before OnEscape, so no other controller handles a press or
        // Escape in the same frame. The cancel sound plays once the other checks here pass,
        // whether or not OnEscape acts.
        if (Input.GetKeyDown(KeyCode.Escape)
            && m_IsButtonLocked == false
            && Singleton<GUIBgManager>.I.IsFading == false) {
                m_IsButtonLocked = true;
                OnEscape();
            Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.Cancel, 1f, 1f);
        }
    }

    /// <summary>
    /// Immediate open without data loading. Unlike OpenPanel it neither pushes the GUI stack nor
    /// forces input off, though input stays as it was until OnOpened enables it.
    /// </summary>
    public virtual void Open(string animationName = "None") {
        if (needInputBlockInGame && Application.loadedLevelName == "Battle") {
            Singleton<InputManager>.I.InputLock.Lock(this);
        }

        gameObject.SetActive( true );
        AssignLocalizedStrings();

        if (IsShowTitle)
        {
            SetTitle();
        }

        // Set the animation position and state
        if (animationName.Equals("None")) {
            // With "None" the screen snaps to the parent origin and OnOpened runs now. Any other
            // name goes to PlayOpenAnimation, whose base version only sets Opening.
            gameObject.transform.localPosition = new Vector3( 0, 0, 0 );
            currentState = State.Opened;
            OnOpened();
        }else{
            PlayOpenAnimation( animationName );
        }
    }

    /// <summary>
    /// Stores the payload before opening. Closing destroys it.
    /// </summary>
    public virtual void Open(string animationName, UnityEngine.Object payload)
    {
        payloadObject = payload;
        Open(animationName);
    }

    public virtual void Close(string animationName = "None") {
        // Reset pressed button
        if (mPressedButton != null) {
            // Snaps a held button back to its default scale without tweening, since the object may
            // be deactivated next.
            mPressedButton.gameObject.transform.localScale = mPressedButton.DefaultScale;
            mPressedButton = null;
        }
        
        if (payloadObject != null)
        {
            Destroy(payloadObject);
            payloadObject = null;
        }

        if (OnCloseCallback != null) { 
            // Fires before the state changes, for both immediate and animated closes.
            OnCloseCallback();
        }

        // Set the animation position and state
        if (animationName.Equals("None")) {
            // Immediate close. OnClosed sets these again and also unlocks Battle input and pops
            // the GUI stack.
            currentState = State.Closed;
            ControllerEnabled = false;
            OnClosed();
            gameObject.SetActive( false );
        }else {
            // Animated close disables input now. The base PlayCloseAnimation only sets Closing.
            ControllerEnabled = false;
            PlayCloseAnimation( animationName );
        }
    }

    /// <summary>
    /// ボタン1つにつき、表示するExtended_dataは1つとする。
    /// int配列は2つ以上の値を持つことはないものとする
    /// </summary>
    public virtual void SetExtendValue(int[] values) { }

    /// <summary>
    /// Hook called on every open before the title is set. The base does nothing.
    /// </summary>
    protected virtual void AssignLocalizedStrings() {
        // メッセージ文章を、言語設定から取り出す
    }

    protected virtual void PlayOpenAnimation( string animationName ) {
        currentState = State.Opening;
    }

    protected virtual void PlayCloseAnimation( string animationName = "None" ) {
        currentState = State.Closing;
    }

    public virtual void OnOrientationChanged(OrientationManager.Orientation orientation) {}

    /// <summary>
    /// Final step of both open paths. It zeroes x and y but keeps z, points child sprites at
    /// GUICamera, runs the one-shot OnOpenedExt and clears it, then enables input and drops the
    /// forced disable.
    /// </summary>
    public virtual void OnOpened() {
        currentState = State.Opened;
        // 念のため、Z軸移動禁止
        gameObject.transform.localPosition = new Vector3( 0, 0, gameObject.transform.localPosition.z ); 
        SetGUICameraInChildrens();
        if (m_OnOpendExt != null) {
            m_OnOpendExt();
            m_OnOpendExt = null;
        }
        m_ControllerEnabled = true;
        forceControllerDisable = false;

        // チュートリアル中の場合は、冒険願いタイマー表示状態を書き換える
        bool isTutorial = (Singleton<UITutorialManager>.I != null && Singleton<UITutorialManager>.I.Current != null);
        Menu_Face faceMenu = GUIManager.GetMenu<Menu_Face>();
        if (faceMenu != null) {
            GUIManager.GetMenu<Menu_Face>().EnableCampaignTimer(isTutorial == false);
        }

        // Makes the next touch frame read as Began, so a touch carried over from before opening is
        // not treated as a release or drag.
        onControllerStartingFrame = true;
    }

    /// <summary>
    /// Closing end state: deactivates the object, releases the Battle input lock, and pops the GUI
    /// stack when stack use is on.
    /// </summary>
    public virtual void OnClosed() {
        currentState = State.Closed;
        ControllerEnabled = false;
        gameObject.SetActive(false);
        if (needInputBlockInGame && Application.loadedLevelName == "Battle") {
            Singleton<InputManager>.I.InputLock.Unlock(this);
        }

        if (Singleton<GUIManager>.I != null && m_UsingGUIStack) {
            // 画面がClosedState関数を呼ぶ時は、閉まったことを意味する
            // この時、GUI Managerに閉まったことを伝え、関連する処理を行う
            Singleton<GUIManager>.I.PopStack(this);
        }
    }

    public virtual void OnButtonTouched( EX2D_Button iButton ) {
    }

    public virtual void OnButtonPressed( EX2D_Button iButton ) {
    }

    public virtual void OnButtonLongPressed( EX2D_Button iButton ) { 
    }

    protected virtual void OnUpdateSub() {
        // Do nothing yet
    }

    protected virtual bool OnTouchBegan(Vector3 inputPosition) {
        return true;
    }

    protected virtual bool OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition) {
        return true;
    }

    /// <summary>
    /// Hooks default to true. Only OnTouchEnded's result is used, where false stops a button press
    /// on release.
    /// </summary>
    protected virtual bool OnTouchEnded(Vector3 inputPosition) {
        return true;
    }

    public virtual void OnEscape() {
        // Acts only while fully opened, not animating, with input and the back key enabled.
        if (ControllerEnabled && BackKeyEnabled && IsMoving() == false && currentState == State.Opened && dummyBackKeyButton != null) {
            EX2D_Button button = dummyBackKeyButton.GetComponent<EX2D_Button>();
            if (button != null) {
                this.OnButtonPressed(button);
            }
        }
    }

    /// <summary>
    /// TitleText is a GameString key. An empty key leaves the title menu untouched.
    /// </summary>
    public void SetTitle()
    {
        if (string.IsNullOrEmpty(this.TitleText)) return;

        Menu_Title title = GUIManager.GetMenu<Menu_Title>();
        if (title != null)
        {
            title.TitleTextMesh.text = GameString.GetString(this.TitleText);
            title.Open("None");
        }
    }

    /// <summary>
    /// Uses message as literal text with no string-table lookup.
    /// </summary>
    public void SetTitle(string message)
    {
        if (string.IsNullOrEmpty(message)) return;

        Menu_Title title = GUIManager.GetMenu<Menu_Title>();
        title.TitleTextMesh.text = message;
        title.Open("None");
    }

    public void HideTitle()
    {
        Menu_Title title = GUIManager.GetMenu<Menu_Title>();
        title.Close("None");
    }

    protected virtual void SetGUICameraInChildrens() {
        // GetComponentsInChildren without includeInactive skips inactive children, so sprites
        // under inactive objects keep their previous camera.
        exSprite[] sprites = gameObject.GetComponentsInChildren<exSprite>();
        foreach (exSprite spr in sprites) {
            spr.renderCamera = this.GUICamera;
        }
    }

    /// <summary>
    /// Disables this screen's input while the dialog is up and re-enables it before running the
    /// caller's callback with the chosen button type.
    /// </summary>
    protected void ShowDialog(string message, EX2D_DialogType type = EX2D_DialogType.OK, EX2D_DialogCallback callback = null) {
        ControllerEnabled = false;
        Dialog.Open("z", message, type, (EX2D_DialogButtonType buttonType) => {
            ControllerEnabled = true;
            if (callback != null) {
                callback(buttonType);
            }
        }, null);
    }

    protected void PushLayer( EX2D_GUILayer layer ) {
        // Layer helpers forward to the LayerActivator singleton. Push and switch pass this
        // controller as owner.
        Singleton<LayerActivator>.I.PushLayer( layer, this );
    }

    protected void PopLayer( EX2D_Button button = null ) {
        Singleton<LayerActivator>.I.PopLayer(true, false);
    }

    protected void SwitchLayer( EX2D_GUILayer layer ) {
        Singleton<LayerActivator>.I.SwitchLayer( layer, this );
    }

    protected void ClearLayers() {
        Singleton<LayerActivator>.I.ClearLayers();
    }

    protected void AnimateTitleBg( GameObject obj ) {
    }

    //-------------------------------------------------------------

    //// 初期化データ読み込み

    private string m_OpenPanelAnimation;
    /// <summary>
    /// Null, as when ClosePanel was never called, is handled like "None" in _ClosePanel.
    /// </summary>
    private string m_CloseAnimation;
    /// <summary>
    /// Load bookkeeping for OpenPanel. The coroutine waits until m_LoadSuccessCount reaches
    /// m_ConnectCount, and any m_LoadFailedCount above zero ends it with the failure path. All
    /// three are reset before LoadAPIData runs.
    /// </summary>
    protected int m_ConnectCount = 0;
    protected int m_LoadFailedCount = 0;
    protected int m_LoadSuccessCount = 0;
    /// <summary>
    /// Invoked in ShowPanel after data is applied and the title set, just before the open animation
    /// or OnOpened.
    /// </summary>
    public Action CompleteOpen;

    public void OpenPanel(string animation = "None", bool request_my = true)
    {
        // GUI Managerにスタックを保存
        if (Singleton<GUIManager>.I != null && m_UsingGUIStack) {
            // Pushed before loading starts, so the stack already holds this screen while its data
            // is fetched.
            Singleton<GUIManager>.I.PushStack(this);
        }
        if(needInputBlockInGame && Application.loadedLevelName == "Battle")
        {
            Singleton<InputManager>.I.InputLock.Lock(this);
        }
        m_ControllerEnabled = false;// データ読込が完了するまで入力操作をブロック
        forceControllerDisable = true; // 未初期化状態ではdisableを強制する
        m_OpenPanelAnimation = animation;
        // The coroutine is hosted by GUIManager, so it runs even while this object is still
        // inactive.
        Singleton<GUIManager>.I.StartCoroutine(_LoadAPIData(request_my));
    }

    public virtual void ClosePanel(string animation = "None")
    {
        // Stored for _ClosePanel. Save overrides can do work before calling _ClosePanel, and the
        // base Save closes at once.
        m_CloseAnimation = animation;
        Save();
    }

    IEnumerator _LoadAPIData(bool request_my = true)
    {
        m_ConnectCount = 0;
        m_LoadSuccessCount = 0;
        m_LoadFailedCount = 0;

        // Counts are reset first, so this run's LoadAPIData starts from zero. If it raises no
        // counts, the first check gives 0 >= 0 and the panel shows on the first frame.
        LoadAPIData();

        Singleton<GUIManager>.I.DispConnecting(true);

        bool allSucceeded = false;
        while (true) {
            // Failure is checked before success each frame. For example, with m_ConnectCount 2,
            // one success and one error, the error path wins and ShowPanel is never called.
            if (m_LoadFailedCount > 0) {
                OnLoadDataFailureHandled();
                yield break;
            }
            // Example: LoadAPIData sets m_ConnectCount to 2. Frames with 0 or 1 successes yield,
            // and the frame seeing 2 breaks, hides the connecting indicator and shows the panel.
            allSucceeded = (m_LoadSuccessCount >= m_ConnectCount);
            if (allSucceeded) {
                break;
            }
            yield return null;
        }

        Singleton<GUIManager>.I.DispConnecting(false);
        ShowPanel();
    }

    protected bool ReturnTitleWhenErrorOccured<T>(T model, Action oncompletefade = null) where T : BaseModel<T>
    {
        // Returns false only for ERR_NONE. A null model returns true without a dialog, and any
        // other code shows the error dialog and returns to the title once it is dismissed. Callers
        // stop when this is true.
        if (model == null) return true;
        switch (model.GetErrorCode()) {
            case ErrorCode.ERR_NONE:
                return false;
            default:
                break;
        }
        Dialog.ErrorDialog(model, (errorCode) => ReturnTitle(oncompletefade));
        return true;
    }

    public virtual void CreateFooter() {
        // The footer's back action runs this screen's OnEscape, and its home action runs ShowHome.
        GUIManager.OpenFooter(this, () => {
            OnEscape();
        }, () => {
            this.ShowHome();
        });
    }

    protected virtual void LoadAPIData()
    {
    }

    void ShowPanel()
    {
        // Loaded data is applied before the object is activated and localized strings are
        // assigned.
        OnLoadedData();
        gameObject.SetActive(true);
        AssignLocalizedStrings();

        if (IsShowTitle)
        {
            SetTitle();
        }

        if (CompleteOpen != null) CompleteOpen.Invoke();

        // Set the animation position and state
        if (m_OpenPanelAnimation.Equals("None"))
        {
            gameObject.transform.localPosition = new Vector3(0, 0, 0);
            currentState = State.Opened;
            OnOpened();
        }
        else
        {
            PlayOpenAnimation(m_OpenPanelAnimation);
        }
    }

    protected virtual void OnLoadedData()
    {
    }

    /// <summary>
    /// APIのロードに失敗したときに呼ばれる、継承先がオーバーロードする用の関数
    /// </summary>
    protected virtual bool OnLoadDataFailed() {
        //オーバーロードしてない場合はfalseが返ってくる
        //特に処理は挟んでない
        return false;
    }

    private IErrorResponseModel _loadingDataErrorModel;
    /// <summary>
    /// Keeps only the latest error model. Raising the failed count makes the load coroutine take
    /// the failure path on its next check.
    /// </summary>
    protected void LoadingErrorOccured(IErrorResponseModel loadingErrorModel) {
        _loadingDataErrorModel = loadingErrorModel;
        m_LoadFailedCount += 1;
    }

    private void OnLoadDataFailureHandled() {

        Debug.Log("[" + gameObject.name + "] OnLoadDataFailureHandeled");
        if (_loadingDataErrorModel == null) {
            // Without a recorded error, a client-side connection-timeout response is built so the
            // dialog still has a model.
            _loadingDataErrorModel = HTTPRequest2.CreateClientErrorResponse<ResponseModel>( ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT, Message.Client_error_msg.ERR_CONNECTION_TIMEOUT);
        }

        Dialog.ErrorDialog(_loadingDataErrorModel, error => {
            if (OnLoadDataFailed() == false) {
                ReturnTitle();
            }
        });
    }

    protected virtual void Save()
    {
        _ClosePanel();
    }

    protected void _ClosePanel()
    {
        // OnPreClose runs before anything is reset, while payload and pressed button are still in
        // place.
        OnPreClose();

        if(needInputBlockInGame && Application.loadedLevelName == "Battle")
        {
            Singleton<InputManager>.I.InputLock.Unlock(this);
        }

        if (mPressedButton != null)
        {
            // ボタンが押下された状態で画面遷移を行った場合は、
            // ボタンを元の状態に戻す
            mPressedButton.gameObject.transform.localScale = mPressedButton.DefaultScale;
            mPressedButton = null;
        }

        if (payloadObject != null)
        {
            Destroy(payloadObject);
            payloadObject = null;
        }

        if (OnCloseCallback != null)
        {
            OnCloseCallback();
        }

        // The immediate path sets state and pops the stack itself instead of calling OnClosed, so
        // OnClosed overrides and its Battle unlock do not run here. The unlock already happened
        // above.
        if (m_CloseAnimation == null || m_CloseAnimation.Equals("None"))
        {
            currentState = State.Closed;
            ControllerEnabled = false;
            gameObject.SetActive(false);

            if (Singleton<GUIManager>.I != null && m_UsingGUIStack) {
                Singleton<GUIManager>.I.PopStack(this);
            }
        }
        else
        {
            ControllerEnabled = false;
            PlayCloseAnimation(m_CloseAnimation);
        }
    }

    protected virtual void OnPreClose()
    {
    }

    // 通貨使用リクエストの多重送信を防ぐ
    private bool m_GoldUseReqLock = false;

    /// <summary>
    /// Static, hence shared by all controllers. LateUpdate clears it every frame.
    /// </summary>
    private static bool m_IsButtonLocked = false;
    public bool IsButtonLocked
    {
        get { return m_IsButtonLocked; }
        set { m_IsButtonLocked = value; }
    }

    /// <summary>
    /// One-shot action: OnOpened invokes it once and then clears it.
    /// </summary>
    private Action m_OnOpendExt;
    public Action OnOpenedExt
    {
        get { return m_OnOpendExt; }
        set { m_OnOpendExt = value; }
    }

    //-------------------------------------------------------------
    public void ShowHome(Action complete_fade_out = null, bool startFromBlack = false) 
    {
        // After the fade-out, the optional callback runs, the GUI stack is cleared, and the face
        // panel reopens through OpenPanel with its own data load.
        Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_Home>(), () => {
            if (complete_fade_out != null) complete_fade_out();
            Singleton<GUIManager>.I.ClearStack();
            GUIManager.GetMenu<Menu_Face>().OpenPanel("None");
        }, () => { }, "bg_02", false, true);
    }

    public virtual void ShowShop(Action complete_fade_out = null)
    {
        var shop = GUIManager.GetMenu<Menu_Shop>();
        // The shop background is enabled before the transition starts.
        shop.EnableBackground(true);
        Singleton<GUIBgManager>.I.Transition(this, shop, () =>
        {
            if (complete_fade_out != null) complete_fade_out();
            Singleton<GUIManager>.I.ClearStack();
            GUIManager.GetMenu<Menu_Face>().OpenPanel("None");   // 画面の初期化を行う
        }, () => { }, "bg_02", false, true);
    }

    public void ReturnTitle(Action complete_fade_out = null) 
    {
        // Local caches are cleared and the music fades over 0.5 s before the transition. After the
        // fade-out every panel is closed before the caller's callback, then the stack is cleared
        // and the title music starts.
        Singleton<LocalCacheManager>.I.ClearAllCaches();
        Singleton<Sounds>.I.FadeOutBGM(0.5f, null, true);
        Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_Opening>(), () => 
        { 
            GUIManager.CloseAllPanel();
            if (complete_fade_out != null) complete_fade_out();
            Singleton<GUIManager>.I.ClearStack();
            Singleton<Sounds>.I.PlayBGM(BGMClips.BGM_MainTitle_DL, null);
            Singleton<GUIManager>.I.DispConnecting(false);

        }, () => { }, "bg_start", false, true);
    }

    protected void RequestMy(Action<UserMyModel> onRequestCompleted) 
    {
        // The connecting indicator is hidden before the error check, so it also goes away on the
        // error path.
        Singleton<LocalCacheManager>.I.My.get(userMyModel => 
        {
            Singleton<GUIManager>.I.DispConnecting(false);

            if (ReturnTitleWhenErrorOccured(userMyModel)) {
                return;
            }

            if (onRequestCompleted != null) {
                onRequestCompleted(userMyModel);
            }
        });
    }

    protected void RequestMyExt(Action<UserMyExtModel> onRequestCompleted, bool handleErrorSelf = false) 
    {
        Singleton<HTTPRequest2>.I.RequestAPI<UserMyExtModel>("/user/myext", userMyExtModel => 
        {
            Singleton<GUIManager>.I.DispConnecting(false);

            // With handleErrorSelf true, error models reach the callback unchecked.
            if (!handleErrorSelf && ReturnTitleWhenErrorOccured(userMyExtModel)) { 
                return;
            }

            if (onRequestCompleted != null) {
                onRequestCompleted(userMyExtModel);
            }
        });
    }

    protected void ShowTipsWebviewIfNeeded()
    {
        if (!string.IsNullOrEmpty(m_TipsURL)) {
            GUIManager.GetMenu<Menu_WebView>().OpenURL(m_TipsURL, m_TipsTitle);
            m_TipsURL = string.Empty;
            m_TipsTitle = string.Empty;
        }
    }

    protected void RequestConsumables(Action<ConsumableModels> onRequestCompleted) 
    {
        // The result reaches the callback without the error check used in RequestMy.
        Singleton<LocalCacheManager>.I.Consumables.get(consumableModels => 
        {
            Singleton<GUIManager>.I.DispConnecting(false);

            if (onRequestCompleted != null) {
                onRequestCompleted(consumableModels);
            }
        });
    }

    protected void RecoverStaminaOrGuideToPurchaseGoldIfNeeded(MyExtModel myExtModel, List<ConsumableModel> consumables, Action preOpenDialog, Action onShowShop, Action onPurchased, Action onCompleteFadeoutReturnTitle = null, bool isStamina=true)
    {
        // Configures the stamina dialog with three delegates. The first and third only close it.
        // The second spends gold when the player has at least RECOVER_GOLD_NUM and otherwise opens
        // the shop prompt.
        var dialogCall = GUIManager.GetMenu<Menu_FacebookStaminaDialog>();

        // Runs the caller's onShowShop, then asks for confirmation. Only YES goes to the shop and
        // closes the stamina dialog.
        var openShop = new System.Action(() => { 

            if (onShowShop != null) onShowShop();
            string message = GameString.GetString(Message.Common_msg.QUEST_RECOVER_ACTION);

            Dialog.Open("FadeIn", message, EX2D_DialogType.YESNO, (button) => { 
                if (button == EX2D_DialogButtonType.YES) {
                    this.ShowShop();
                    dialogCall.OnEscape();
                }
            }, null);
        });

        // preOpenDialog runs before the delegates are set and the dialog opens with "ScaleIn".
        if (preOpenDialog != null) preOpenDialog();
        dialogCall.SetDelegates(() =>
        {
            dialogCall.OnEscape();
        }, () =>
        {
            if (myExtModel.gold >= MyExtModel.RECOVER_GOLD_NUM)
            { 
                this.UseCristalForStamina(onPurchased, onCompleteFadeoutReturnTitle);
                dialogCall.OnEscape();
            }
            else {
                openShop();
            }
        }, () =>
        {
            dialogCall.OnEscape();
        });
        dialogCall.bgMaskColliderLayer = LayerMaskDef.GUIClip;
        dialogCall.OpenPanel("ScaleIn");
    }

    //--------------------------------------------------------------
    private void UseCristal(string useType, string purchasedMessage, Action onUsed, Action onCompleteFadeoutReturnTitle) 
    {
        // The token is cached under the endpoint plus the use type and cleared after any response,
        // success or error.
        if (m_GoldUseReqLock) {
            Debug.LogError("Multi Request. Operation was Igonored");
            return;
        }
        m_GoldUseReqLock = true;

        Singleton<GUIManager>.I.DispConnecting(true, true, LayerMaskDef.GUIClip);
        Singleton<HTTPRequest2>.I.RequestAPI<GoldUseModel>("/gold/use", HTTP.MakePostParams2("type", useType, "token", Singleton<LoginManager>.I.GenerateCachedToken("/gold/use" + useType)), (result) => { 
            m_GoldUseReqLock = false;
            Singleton<GUIManager>.I.DispConnecting(false);
            Singleton<LoginManager>.I.ClearCachedToken("/gold/use" + useType);

            switch (result.GetErrorCode()) {
                case ErrorCode.ERR_NONE:
                    // On success both user caches are replaced from the response before the
                    // confirmation dialog. onUsed runs only after the player closes it.
                    Singleton<LocalCacheManager>.I.My.Update(new UserMyModel(result.my));
                    Singleton<LocalCacheManager>.I.MyExt.Update(new UserMyExtModel(result.myext));
                    Dialog.OKDialog(purchasedMessage, () => {
                        if (onUsed != null) { 
                            onUsed();
                        }
                    });
                    break;
                default:
                    Dialog.ErrorDialog(result, (errorCode) => {
						// Only ERR_UNKNOWN returns to the title. Other errors leave the player on
						// the current screen after the dialog.
						if (errorCode == ErrorCode.ERR_UNKNOWN) {
							this.ReturnTitle(onCompleteFadeoutReturnTitle);
						}
					});
                    break;
            }
        });
    }

    private void UseConsumable(int consumableId, Action onPurchased, Action onCompleteFadeoutReturnTitle) 
    {
        if (m_GoldUseReqLock) {
            Debug.LogError("Multi Request. Operation was Igonored");
            return;
        }
        m_GoldUseReqLock = true;
        // Same flow as UseCristal, but the indicator uses the GUIOverClip layer and the token key
        // is the endpoint plus the consumable id.
        Singleton<GUIManager>.I.DispConnecting(true, true, LayerMaskDef.GUIOverClip);

        Singleton<HTTPRequest2>.I.RequestAPI<ConsumableUseModel>("/consumable/use", HTTP.MakePostParams2("id", consumableId.ToString(), "token", Singleton<LoginManager>.I.GenerateCachedToken("/consumable/use" + consumableId.ToString())), (result) => { 
            m_GoldUseReqLock = false;
            Singleton<GUIManager>.I.DispConnecting(false);
            Singleton<LoginManager>.I.ClearCachedToken("/consumable/use" + consumableId.ToString());

            switch (result.GetErrorCode()) {
                case ErrorCode.ERR_NONE:
                    Singleton<LocalCacheManager>.I.My.Update(new UserMyModel(result.my));
                    Singleton<LocalCacheManager>.I.MyExt.Update(new UserMyExtModel(result.myext));
                    // The consumables cache is refreshed too, so the used item's count matches the
                    // server's response.
                    Singleton<LocalCacheManager>.I.Consumables.Update(new ConsumableModels(result.consumables));
                    Dialog.Open("None", GameString.GetString(Message.Common_msg.RESULT_LVUP_CHARGE), EX2D_DialogType.OK, (buttonType) => {
                        if (onPurchased != null) {
                            onPurchased();
                        }
                    }, null);
                    break;
                default:
                    Dialog.ErrorDialog(result, (errorCode) => {
                        if (errorCode == ErrorCode.ERR_UNKNOWN) {
                            this.ReturnTitle(onCompleteFadeoutReturnTitle);
                        }
                    });
                    break;
            }
        });
    }

    protected void UseCristalForStamina(Action onUsed, Action onCompleteFadeoutReturnTitle) 
    {
		// Use type sent as the request's type parameter. The same message serves as the success
		// text.
		const string type = "action";
        UseCristal(type, GameString.GetString(Message.Common_msg.RESULT_LVUP_CHARGE), onUsed, onCompleteFadeoutReturnTitle);
    }

    public void UseConsumableForStamina(ConsumableModel consumable, Action onPurchased, Action onCompleteFadeoutReturnTitle) 
    {
    }
}
