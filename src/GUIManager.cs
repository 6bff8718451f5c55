/*
 * GUIManager is a singleton MonoBehaviour that keeps UI menu controllers in a name-keyed
 * dictionary and creates them on demand from serialized prefab groups or Resources paths. It also
 * keeps a stack of layered panels in which only the top one stays enabled. Initialize, an override
 * of the singleton base, finds the GUI cameras, registers the common dialog, builds the URL rules
 * and notifies SceneManager. Start then creates the movie menu, hides every registered menu except
 * InitPanel and opens the default panel. The static helpers (GetMenu, OpenURL, OpenFooter and the
 * others) reach the manager through GetInstance. The instance methods drive the connecting
 * animation, the loading tips, the battle help window and a cached logo animation resource.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class GUIManager : Singleton<GUIManager>
{
	/// <summary>
	/// Found by the object name "GUI" and given to menus created by GetMenu&lt;T&gt; and
	/// RegisterUIResource.
	/// </summary>
	private Camera m_GUICamera;
	private Camera m_GUIClipCamera;
	private Camera m_GUIPerspectiveCamera;
	[SerializeField]
	private MenuGroup[]	m_MenuPrefabs;
	/// <summary>
	/// Keys are prefab names for menus built by GetMenu&lt;T&gt; and for the common dialog, or the
	/// caller's name for RegisterUIResource. Dictionary.Add throws if a key is added twice.
	/// </summary>
	private Dictionary<string, EX2D_GUIController>	m_MenuDict;
	[SerializeField]
	private string m_DefaultPanelName;
	private static string currentOpened;
	
	public static bool isPause=false;
	
	[SerializeField]
	private List<URLSet> m_URLSetList;
	/// <summary>
	/// Built in Initialize from m_URLSetList and keyed by URLSet.Page, so two entries with the same
	/// Page make Initialize throw.
	/// </summary>
	Dictionary<string,URLSet> mURLSetRules;

	public EX2D_GUIController InitPanel;
	
	[SerializeField]
	private GameObject m_EquipScrollView_Prefab;
	
	/** モーション設定 */
	[SerializeField]
	private RuntimeAnimatorController[] m_MenAnimatorContrioller = new RuntimeAnimatorController[5];
	[SerializeField]
	private RuntimeAnimatorController[] m_WomenAnimatorContrioller = new RuntimeAnimatorController[5];
	
	#region layer stack
	[SerializeField]
	Stack<EX2D_GUIController> m_LayerPanels = new Stack<EX2D_GUIController>();
	#endregion layer stack

	[SerializeField]
	private ConnectingAnimationController m_SlimeConnectingDisp;
	
	[SerializeField]
	private DownloadContentsSmallDialog m_DownloadContentsDialog;

	private LoadingTipsWindow _LoadingTipsWindowInstance;
	private BattleHelpWindow _battleHelpWindowInstance;

	[SerializeField]
	private GameObject m_CommonDialogPrefab = null;

	[SerializeField]
	private Camera m_CommonDialogCamera = null;

	private Dictionary<string,ResourceHolder> m_CharacterResources = new Dictionary<string, ResourceHolder>();
	/// <summary>
	/// Last logo animation holder returned by LoadAnimationResource. It is reused when the
	/// requested version matches.
	/// </summary>
	private ResourceHolder m_HoldAnimationResource;
	int m_animLatestVer = -1;

	#region EventHandelar
	/// <summary>
	/// Both events start with an empty handler, so Open and Close can raise them without a null
	/// check.
	/// </summary>
	public event Action<EX2D_GUIController> onOpenMenu = ( Action<EX2D_GUIController>)( menu=>{});
	public event Action<EX2D_GUIController> onCloseMenu = ( Action<EX2D_GUIController>)( menu=>{});
	#endregion EventHandelar

	#region override
	protected override void Initialize()
	{
		// GameObject.Find returns null when no object named "GUI" exists, and reading .camera on
		// it then throws NullReferenceException.
		m_GUICamera = GameObject.Find( "GUI" ).camera;
		
		GameObject guiPersCameraObj = GameObject.Find( "GUIPerspectiveCamera" );
		if ( guiPersCameraObj ){
			m_GUIPerspectiveCamera = guiPersCameraObj.camera;
		}else {
			Debug.LogWarning( "GUI perspective camera not found in the current scene.", this );
		}

		GameObject clipPlane = GameObject.Find("GUIClip");
		if(clipPlane) {
			m_GUIClipCamera = clipPlane.camera;
		}else{
			Debug.Log( "GUI clip camera not found in the current scene.", this );
		}

		// Created only when missing, because the MenuDict getter may already have created it.
		if( m_MenuDict == null ) m_MenuDict = new Dictionary<string, EX2D_GUIController>();

		//just instantiate. 
		if (m_CommonDialogPrefab != null) {
			// The common dialog is parented under the manager and uses its own camera. It is
			// registered under the prefab's name, not the "(Clone)" name of the instance, and
			// starts disabled.
			GameObject dialogObj = Instantiate (m_CommonDialogPrefab) as GameObject;
			if (dialogObj != null) {
				EX2D_GUIController menu = dialogObj.GetComponent<EX2D_GUIController> ();
				if (menu != null) {
					dialogObj.transform.parent = transform;
					menu.GUICamera = m_CommonDialogCamera;					
					m_MenuDict.Add( m_CommonDialogPrefab.name, menu);
					menu.ControllerEnabled = false;
				}
			}
		}
		
		this.mURLSetRules = new Dictionary<string, URLSet> ();
		for( int i=0; i<this.m_URLSetList.Count; i++)
		{
			this.mURLSetRules.Add( m_URLSetList[i].Page,  m_URLSetList[i]);
		}

		currentOpened = string.Empty;
		if( Singleton<SceneManager>.I.OnGUIManagerIntialized != null ){
			Singleton<SceneManager>.I.OnGUIManagerIntialized();
		}
		
		// For each group whose Prefabs array is shorter than PrefabNames and holds no non-null
		// prefab, Prefabs is replaced by an all-null array as long as PrefabNames. That keeps
		// index j aligned for lazy loading in GetMenu<T>. Example: 0 prefabs and 3 names give 3
		// null slots. A group with any assigned prefab is left unchanged.
		if ( m_MenuPrefabs != null) {
			m_MenuPrefabs.ToList().ForEach((menu) => {
				GameObject[] prefabs = menu.Prefabs;
				string[] prefabNames = menu.PrefabNames;
				if(prefabs != null && prefabNames != null && prefabs.Length < prefabNames.Length) {
					List<GameObject> prefabList = prefabs.ToList();
                    bool isInitValue = prefabList.FindAll(obj => obj  != null).Any() == false;
					if (isInitValue) {
						menu.Prefabs = new GameObject[prefabNames.Length];
					}
				}
			});
		}
	}
	/// <summary>
	/// Enables the new controller and disables every controller already on the stack, so only the
	/// new top takes input.
	/// </summary>
	public void PushStack(EX2D_GUIController controller)
	{
		controller.ControllerEnabled = true;
		EX2D_GUIController[] controllers = m_LayerPanels.ToArray ();
		for (int i=0; i<controllers.Length; i++) {
			controllers[i].ControllerEnabled = false;
		}
		m_LayerPanels.Push (controller);
	}
	/// <summary>
	/// On a mismatch it only logs. It still pops whatever is on top while disabling the controller
	/// passed in, and it does not re-enable the new top; LateUpdate does that on the next frame.
	/// </summary>
	public void PopStack(EX2D_GUIController controller)
	{
		if (m_LayerPanels.Count <= 0)
			return;

		if (controller.Equals (m_LayerPanels.Peek ()) == false) {
			Debug.LogError("Pop controller is not equal!!! "+controller.gameObject.name+" "+m_LayerPanels.Peek().gameObject.name);
		}

		controller.ControllerEnabled = false;
		m_LayerPanels.Pop ();
	}

	/// <summary>
	/// Re-enables each popped controller, so no panel stays disabled after the stack is emptied.
	/// </summary>
	public void ClearStack()
	{
		while(m_LayerPanels.Count > 0)
		{
			EX2D_GUIController controller = m_LayerPanels.Pop();
			if(controller != null)
			{
				controller.ControllerEnabled = true;
			}
		}
	}

	/// <summary>
	/// Runs after the frame's Update calls and re-enables the top panel, so the top is enabled
	/// again even if other code disabled it during the frame.
	/// </summary>
	private void LateUpdate()
	{
		//Event deliverd to top of layer is top layer 
		if (0 < m_LayerPanels.Count) {
			EX2D_GUIController controller = m_LayerPanels.Peek();
			if( controller != null ){
				controller.ControllerEnabled = true;
			}
		}
	}

	private void OnDrawGizmos()
	{
		// Only refreshes the GUI camera reference in the editor while not playing.
		if( Application.isPlaying ) return;
		this.m_GUICamera = GameObject.Find( "GUI" ).camera;
	}

	// Use this for initialization
	void Start()
	{
		// Makes sure the movie menu is created and registered before the loop below deactivates
		// every registered menu.
		GetMenu<Menu_Movie> (false);
		foreach(EX2D_GUIController menu in m_MenuDict.Values)
		{
			if(menu == InitPanel)
			{
				continue;
			}
			menu.gameObject.SetActive(false);
		}
		
		// The default panel is opened only when it is registered and SceneManager has no
		// SceneSettingModel.
		if( true == m_MenuDict.ContainsKey( m_DefaultPanelName ) && Singleton<SceneManager>.I.SceneSettingModel == null ){
			m_MenuDict[m_DefaultPanelName].OpenPanel("None", false);
		}
	}
	#endregion override

	/// <summary>
	/// Calls Close("None") on every registered menu, including the common dialog.
	/// </summary>
	public static void CloseAllPanel()
	{
		GUIManager manager = GUIManager.GetInstance();
		foreach( string name in manager.m_MenuDict.Keys )
		{
			EX2D_GUIController panel = manager.m_MenuDict[name];
			panel.Close("None");
		}
	}

	public static void OpenURL( string url, int value = 0 )
	{
		GUIManager instance = GUIManager.GetInstance ();
		// The Dictionary indexer throws KeyNotFoundException for an unknown url. This check only
		// stops on a URLSet stored as null.
		if ( instance.mURLSetRules [url] == null)
			return;
		
		
		// Inside the transition callback every panel on the layer stack is closed, and the
		// background comes from the URL's URLSet.Bg.
		GUIBgManager.I.Transition(null,null,()=>{
			
			// Popによるスタックのクローズを使わない理由
				//遷移前の画面で後で閉じる画面を次画面遷移時に必ず閉じねばならず （強制終了系のメニューは）別領域で次画面と表示する為Popが使えない
				//bgManagerの背景用メニューだけはCloseしたくないから...
			EX2D_GUIController[] controllers = instance.m_LayerPanels.ToArray ();
			for (int i=0; i<controllers.Length; i++) {
				controllers[i].ClosePanel("None");
			}
			
			},()=>{}, instance.mURLSetRules[url].Bg, false, true );
	}

	/// <summary>
	/// Returns null for a name that was never registered. Unlike GetMenu&lt;T&gt;, it never creates
	/// a menu.
	/// </summary>
	public static EX2D_GUIController GetMenu( string menuName )
	{
		GUIManager instance = GUIManager.GetInstance();
		if ( false == instance.m_MenuDict.ContainsKey( menuName ) ) {
			return null;
		}
		
		return instance.m_MenuDict[ menuName ];
	}

	/// <summary>
	/// First returns a registered menu whose exact runtime type is T; subclasses are not matched
	/// here. Otherwise it scans the groups, instantiates the first prefab carrying a T, registers
	/// it disabled and returns it. Returns null when nothing matches.
	/// </summary>
	public static T GetMenu<T>( bool usePrivateSpace = false ) where T : EX2D_GUIController 
	{
		GUIManager instance = GUIManager.GetInstance();
		foreach ( KeyValuePair<string, EX2D_GUIController> pair in instance.MenuDict ) {
			if ( pair.Value.GetType() != typeof( T ) )
				continue;
			return pair.Value as T;
		}
		
		for ( int i = 0 ; i < instance.m_MenuPrefabs.Length ; i++ ) {
			if ( instance.m_MenuPrefabs[i] == null )
				continue;
			MenuGroup value = instance.m_MenuPrefabs[i];
			// The parent is the manager's child transform named after the group. It is null when
			// no such child exists.
			Transform parent = instance.transform.FindChild( value.Name );
			for ( int j = 0 ; j < value.Prefabs.Length ; j++ ) {
				GameObject prefab = value.Prefabs[j];
				if ( prefab == null ) {
					// An empty prefab slot is filled only when its PrefabNames entry equals the
					// type's full name. It is loaded from the Menu folder, then the InGame folder,
					// and cached in the slot.
					if ( false == string.IsNullOrEmpty ( value.PrefabNames[j] ) && value.PrefabNames[j].Equals ( typeof(T).ToString () ) ) {
						GameObject menuPrefab = Resources.Load( "Prefabs/UI/Menu/"+value.PrefabNames[j] ) as GameObject;
						if ( menuPrefab == null )
							menuPrefab = Resources.Load( "Prefabs/UI/InGame/"+value.PrefabNames[j] ) as GameObject;
						if ( menuPrefab != null ) {
							prefab = menuPrefab;
							value.Prefabs[j] = menuPrefab;
						}else {
							Debug.LogError( "Load error.[Name:" + value.PrefabNames[j] + "] -> " + "[Type:" + typeof(T).ToString () + "]" );
							continue;
						}
					}else {
						continue;
					}
				}
				// GetComponent<T> also accepts components derived from T, unlike the exact type
				// test above.
				EX2D_GUIController controller = value.Prefabs[j].GetComponent<T>();
				if( controller == null )
					continue;
				
				// The key is the prefab's name, so a later lookup by name finds it without the
				// "(Clone)" suffix.
				string key = prefab.name;
				GameObject menu = Instantiate( prefab ) as GameObject;
				if ( menu == null )
					continue;
				menu.SetActive( false );
				
				controller = menu.GetComponent<EX2D_GUIController>();
				
				// dialog panel or private panel disp.
				if ( usePrivateSpace ) {
					// In the private space the menu is wrapped in a UISpace placed at local y 4000
					// under the manager, and no camera is assigned. If the wrapper can't be made,
					// it falls back to the group parent with only the GUI camera.
					UISpace uiSpace = _CreateUISpace( menu );
					if ( null == uiSpace ) {
						Debug.LogError("Failed create UISpace.");
						menu.transform.parent = parent;
						if ( key != string.Empty && controller != null ) {
							controller.GUICamera = instance.m_GUICamera;
						}
					} else {
						uiSpace.transform.parent = instance.transform;
						uiSpace.transform.localPosition = new Vector3( 0.0f, 4000.0f, 0.0f );
					}
				}else {
					menu.transform.parent = parent;
					if ( key != string.Empty && controller != null ) {
						controller.GUICamera = instance.m_GUICamera;
						controller.GUIClipCamera = instance.m_GUIClipCamera;
					}
				}
				
				
				instance.m_MenuDict.Add( key, controller );
				controller.ControllerEnabled = false;
				return controller as T;
			}
		}
		return null;
	}

	/// <summary>
	/// Loads the UISpace prefab on every call and returns null if any step fails. It destroys the
	/// spawned object when it lacks a UISpace component.
	/// </summary>
	private static UISpace _CreateUISpace( GameObject uiObject )
	{
		if ( null == uiObject ) {
			return null;
		}
		
		GameObject uiSpacePrefab = Resources.Load( "Prefabs/UI/UISpace/UISpace" ) as GameObject;
		if ( null == uiSpacePrefab ) {
			return null;
		}
		
		GameObject spaceObj = Instantiate( uiSpacePrefab ) as GameObject;
		if ( null == spaceObj ) {
			return null;
		}
		
		UISpace uiSpace = spaceObj.GetComponent<UISpace>();
		
		if ( null == uiSpace ) {
			Destroy( spaceObj );
			return null;
		}
		
		// A controller is handed to the space through AddController; any other object is only
		// reparented under it.
		EX2D_GUIController controller = uiObject.GetComponent<EX2D_GUIController>();
		if ( null != controller ) {
			uiSpace.AddController( controller );
		}else {
			uiObject.transform.parent = uiSpace.transform;
		}
		
		uiSpace.SetBaseDepth( 100 );
		return uiSpace;
	}
	
	/// <summary>
	/// Does nothing if the name is already registered. Any exception while loading or setting up,
	/// such as a missing resource, is caught and only logged.
	/// </summary>
	public static void RegisterUIResource( string name, string path )
	{
		GUIManager instance = GUIManager.GetInstance();
		if ( false == instance.m_MenuDict.ContainsKey( name ) ) {
			try {
				GameObject menuObj = Instantiate( Resources.Load( path ) ) as GameObject;
				menuObj.transform.localPosition = Vector3.zero;
				menuObj.transform.localRotation = Quaternion.identity;
				menuObj.transform.parent = instance.gameObject.transform;
				menuObj.layer = LayerMask.NameToLayer( "GUI" );
				// Strips Unity's "(Clone)" suffix so the object's name matches the loaded
				// resource.
				menuObj.name = menuObj.name.Replace( "(Clone)", string.Empty );
				menuObj.SetActive( false );
				
				EX2D_GUIController controller = menuObj.GetComponent<EX2D_GUIController>();
				if ( controller != null ) {
					controller.GUICamera = instance.GUICamera;
					controller.ControllerEnabled = false;
					instance.m_MenuDict.Add( name, controller );
				}
			}catch( Exception e ) {
				Debug.Log( "UI Load Failed : " + e.Message );
			}
		}
	}
	
	/// <summary>
	/// Destroys the menu's GameObject and removes its entry; unknown names are ignored.
	/// </summary>
	public static void UnRegisterUIResource( string name )
	{
		GUIManager instance = GUIManager.GetInstance();
		if ( true == instance.m_MenuDict.ContainsKey( name ) ) {
			EX2D_GUIController controller = instance.m_MenuDict[name];
			Destroy( controller.gameObject );
			controller = null;
			instance.m_MenuDict.Remove( name );
		}
	}

	public static void SetFooterKey ( string key )
	{
		// Goes through GetMenu<T>, so the footer is created if it does not exist yet.
		Menu_Footer menu = GetMenu<Menu_Footer>(false);
		if ( menu != null) {
			menu.TipsKey = key;
		}
	}

	public static void OpenFooter(EX2D_GUIController owner, Action back=null, Action home=null)
	{
		OpenFooter (owner, LayerMaskDef.GUI,back,home);
	}
	/// <summary>
	/// The footer is disabled and moved to forceLayer. Each button is shown only when its callback
	/// is non-null, and the callbacks are wrapped so a press with a null callback does nothing.
	/// </summary>
	public static void OpenFooter( EX2D_GUIController owner, LayerMaskDef forceLayer, Action back = null, Action home = null )
	{
		Menu_Footer menu = GetMenu<Menu_Footer>(false);
		if ( menu == null ) return;
		menu.ControllerEnabled = false;
		menu.gameObject.SetLayer (forceLayer);

		if ( menu != null )
		{
			menu.SetButtonShow( Menu_Footer.BUTTON.BACK, back != null );
			menu.SetButtonShow( Menu_Footer.BUTTON.HOME, home != null );
			Action<EX2D_Button> backAction = ( back_button ) =>
			{
				if ( back != null ) {
					back();
				}
			};
			menu.SetOwner(owner);
			menu.AddButtonEvent( Menu_Footer.BUTTON.BACK, backAction );
			
			Action<EX2D_Button> homeAction = ( home_button ) =>
			{
				if ( home != null ) {
					home();
				}
			};
			menu.AddButtonEvent( Menu_Footer.BUTTON.HOME, homeAction );
			
			menu.Open();
		}
	}
	/// <summary>
	/// Looks the footer up by name only, so nothing happens if it was never created. The callbacks
	/// are passed to AddButtonEvent as given, even when null.
	/// </summary>
	public static void OpenFooterForLayer( Action<EX2D_Button> back = null, Action<EX2D_Button> home = null )
	{
		Menu_Footer menu = GetMenu( "Menu_Footer" ) as Menu_Footer;
		if ( menu != null )
		{
			menu.SetButtonShow( Menu_Footer.BUTTON.BACK, back != null );
			menu.SetButtonShow( Menu_Footer.BUTTON.HOME, home != null );
			menu.AddButtonEvent( Menu_Footer.BUTTON.BACK, back );
			menu.AddButtonEvent( Menu_Footer.BUTTON.HOME, home );
			
			menu.Open();
		}
	}
	
	public static void CloseFooter()
	{
		Menu_Footer menu = GetMenu( "Menu_Footer" ) as Menu_Footer;
		if ( menu != null ) {
			menu.Close();
		}
	}
	
	public Equip_ScrollView CreateEquipScrollView( Transform parent, EX2D_ScrollView_Parameter param = null )
	{
		return CreateEquipScrollView( parent, param, Vector3.zero );
	}
	
	/// <summary>
	/// Parents the new scroll view, clears its local transform and then sets local z to -1. A null
	/// param is replaced by a default EX2D_ScrollView_Parameter.
	/// </summary>
	public Equip_ScrollView CreateEquipScrollView( Transform parent, EX2D_ScrollView_Parameter param, Vector3 offset )
	{
		GameObject instance = Instantiate( m_EquipScrollView_Prefab ) as GameObject;
		if ( instance != null ) {
			Equip_ScrollView scrollView = instance.GetComponent<Equip_ScrollView>();
			Transform scrollTransform = instance.transform;
			scrollTransform.parent = parent;
			scrollTransform.ClearLocal();
			scrollTransform.SetZ( -1.0f );
			scrollView.SetOffset( offset );
			if ( param == null ) param = new EX2D_ScrollView_Parameter();
			scrollView.scrollView.Helper.SetParam( param );
			
			return scrollView;
		}
		
		return null;
	}
	
	/// <summary>
	/// The enum value is the array index, so a value at or beyond the array length throws
	/// IndexOutOfRangeException.
	/// </summary>
	public RuntimeAnimatorController GetUIMotion( WeaponParameter.TYPE type, bool isMan )
	{
		if ( true == isMan ) {
			return m_MenAnimatorContrioller[( int )type];
		}else {
			return m_WomenAnimatorContrioller[( int )type];
		}
	}
	
	public RuntimeAnimatorController GetUIMotion( UI_MOTION_TYPE motionType, bool isMan )
	{
		if ( true == isMan ) {
			return m_MenAnimatorContrioller[( int )motionType];
		}else {
			return m_WomenAnimatorContrioller[( int )motionType];
		}
	}

	#region getter
	public Camera GUICamera {
		get { return this.m_GUICamera; }
	}
	
	public Camera GUIClipCamera {
		get { return this.m_GUIClipCamera; }
	}
	
	public Camera GUIPerspectiveCamera {
		get { return this.m_GUIPerspectiveCamera; }
	}

	/// <summary>
	/// Finds the connecting animation on first use among the GUI camera's children, including
	/// inactive ones, and caches the first match. It logs an error and returns if none is found.
	/// </summary>
	public void DispConnecting (bool show=true, bool withBgMaskCollider=false, LayerMaskDef colliderLayer=LayerMaskDef.Default) 
	{
		if (m_SlimeConnectingDisp == null) {
			ConnectingAnimationController[] getInstances = null;
			if (m_GUICamera != null) {
				getInstances = m_GUICamera.transform.GetComponentsInChildren<ConnectingAnimationController> (true);
				
				if (getInstances == null) {
					getInstances = m_GUICamera.transform.Find("GUIOverClip").GetComponentsInChildren<ConnectingAnimationController> (true);
				}
				if (getInstances != null && getInstances.Length > 0) {
					m_SlimeConnectingDisp = getInstances [0];
				}
			}
			if (m_SlimeConnectingDisp == null) {
				Debug.LogError("Missing Connect slime.");
				return;
			}
		}
		
		// Showing enables the background mask collider on the given layer and plays with the GUI
		// camera. Hiding turns the collider off and stops the animation.
		if (show) {
			m_SlimeConnectingDisp.EnableBgMaskCollider(withBgMaskCollider, colliderLayer);
			m_SlimeConnectingDisp.Play(GUICamera);
		} else {
			m_SlimeConnectingDisp.EnableBgMaskCollider(false, LayerMaskDef.Default);
			m_SlimeConnectingDisp.Stop();
		}
		
		if ( m_DownloadContentsDialog == null ) {
			return;
		}
		
		// The download dialog, when assigned, is shown or hidden together with the connecting
		// animation.
		m_DownloadContentsDialog.gameObject.SetActive( show );
	}
	
	public void EnableDownloadDialog( bool enable )
	{
		m_DownloadContentsDialog.gameObject.SetActive( enable );
	}

	/// <summary>
	/// Passing show with an empty key neither shows nor hides the window.
	/// </summary>
	public void DispLoadingTips( bool show, string tipsKey = null )
	{
		DipsLoadingTipsImpl (show, ( faceType ) =>
        {
			if ( string.IsNullOrEmpty( tipsKey ) ) return;
			m_LoadingTipsWindow.Show(tipsKey, faceType);
		});
	}

	public void DispLoadingTipsSpecificText( bool show, string tipsText = null )
	{
		DipsLoadingTipsImpl (show, ( faceType ) =>
        {
			if ( string.IsNullOrEmpty( tipsText ) ) return;
			m_LoadingTipsWindow.ShowSpecificText( tipsText, faceType );
		});
	}

	private void DipsLoadingTipsImpl( bool show, Action<UICharaFace.FACE_TYPE> showAction )
	{
		if( m_LoadingTipsWindow == null )return;
		
		if( show ){
			// Uses the cached loading face and falls back to the advice character's face when that
			// is NONE.
			var faceType = ( UICharaFace.FACE_TYPE )Singleton< LocalCacheManager >.I.FaceId;
			//ローディングの顔が存在しない場合は、アドバイスキャラの顔を使う
			if (faceType == UICharaFace.FACE_TYPE.NONE ) {
				faceType  = ( UICharaFace.FACE_TYPE )Singleton<UserSettings>.I.AdviceCharacterFaceID;
			}
			showAction( faceType );
		}else{
			m_LoadingTipsWindow.Hide();
		}
	}
	
	public void DispBattleHelp( bool show, UICharaFace.FACE_TYPE faceType = UICharaFace.FACE_TYPE.BORIS_NORMAL, int questId = -1, string helpImagePath = "", Action onImageLoadFailed = null,  bool withSpeechText = true, BattleTutorialModel battleTutorial = null )
	{
		if(m_BattleHelpWindow == null) return;

		if( show ){
			// Showing needs a questId of 0 or more even when a tutorial is given, so the default
			// of -1 makes show do nothing. A non-null tutorial selects the tutorial overload of
			// Open.
			if( questId < 0 )return;
			if( battleTutorial != null )
			{
				m_BattleHelpWindow.Open(faceType, battleTutorial, onImageLoadFailed);
			}
			else
			{
				m_BattleHelpWindow.Open( faceType, questId, helpImagePath, withSpeechText, onImageLoadFailed);
			}
		} else {
			m_BattleHelpWindow.ClearText();
			m_BattleHelpWindow.Hide();
		}
	}
	
	/** 指定時間待ってデリゲート呼び出し */
	public void PlayWaitSeconds( float seconds, Action onComplete )
	{
		StartCoroutine( WaitSeconds( seconds, onComplete ) );
	}
	
	/// <summary>
	/// Unity stops the coroutine if this object is destroyed or deactivated, and onComplete is then
	/// never called.
	/// </summary>
	private IEnumerator WaitSeconds( float seconds, Action onComplete )
	{
		yield return new WaitForSeconds( seconds );
		if ( onComplete != null ) {
			onComplete();
		}
	}

	/// <summary>
	/// Searches the scene with FindObjectOfType, which finds only active objects, and caches the
	/// result. It searches and logs again on each access while the window is missing or destroyed.
	/// </summary>
	private BattleHelpWindow m_BattleHelpWindow
	{
		get
		{
			if( _battleHelpWindowInstance == null )
			{
				_battleHelpWindowInstance = GameObject.FindObjectOfType<BattleHelpWindow>();
				if( _battleHelpWindowInstance == null )
				{
					Debug.Log ("[GUIManager] BattleHelpWindow doesn't exist in the scene.");
					return null;
				}
			}
			return _battleHelpWindowInstance;
		}
	}

	public BattleHelpWindow BattleHelpWindow
	{
		get{ return m_BattleHelpWindow; }
	}

	public MenuGroup[]	MenuPrefabs {
		get { return m_MenuPrefabs; }
	}

	/// <summary>
	/// Creates the dictionary on first access so GetMenu&lt;T&gt; can use it before Initialize has
	/// run.
	/// </summary>
	public Dictionary<string,EX2D_GUIController>	MenuDict {
		get { 
			if( m_MenuDict == null ) {
				m_MenuDict = new Dictionary<string,EX2D_GUIController> ();
			}
			return m_MenuDict;
		}
	}

	/// <summary>
	/// Same lazy find and cache as the battle help window.
	/// </summary>
	public LoadingTipsWindow m_LoadingTipsWindow
	{
		get
		{
			if( _LoadingTipsWindowInstance == null )
			{
				_LoadingTipsWindowInstance = GameObject.FindObjectOfType<LoadingTipsWindow>();
				if( _LoadingTipsWindowInstance == null )
				{
					Debug.Log ("[GUIManager] LoadingTipsWindow doesn't exist in the scene.");
					return null;
				}
			}
			return _LoadingTipsWindowInstance;
		}
	}

	#endregion getter

	/// <summary>
	/// Drops cached keys missing from resources and adds new keys, but keeps the old value for a
	/// key present in both. Example: cache {a,b} and input {b,c} give {b (old value), c}.
	/// </summary>
	public void UpdateCharacterResources( Dictionary<string,ResourceHolder> resources )
	{
		List<string> removeKeys = new List<string> ();
		List<string> buf = resources.Keys.ToList ();

		foreach (string key in m_CharacterResources.Keys) {
			if (buf.IndexOf (key) < 0) {
				removeKeys.Add(key);
			}
		}
		
		foreach (string key in removeKeys) {
			m_CharacterResources.Remove(key);
		}
		
		foreach (var pairs in resources) {
			if (!m_CharacterResources.ContainsKey (pairs.Key)) {
				m_CharacterResources.Add (pairs.Key, pairs.Value);
			}
		}
	}

	public void LoadAnimationResource( Action<ResourceHolder> oncomplete )
	{
		string path = "battle/ui/LogoAnimation";
		AssetBundleModel assetModel = Singleton<LoginManager>.I.DownloadAssetBundleList.Find (asset => asset.name.Equals(path));
		
		// The version comes from the downloaded asset bundle list and defaults to 1 when the path
		// is not listed.
		int version = (assetModel == null) ? 1 : assetModel.version;
			
		// The cached holder is returned at once only when the version matches and the holder is
		// not null.
		if (m_animLatestVer == version && m_HoldAnimationResource != null) {
			if( oncomplete != null ) oncomplete(m_HoldAnimationResource);
			return;
		}
		
		List<LoadCommand> list = new List<LoadCommand>();
		list.Add( new LoadCommand( path, version, false ) );
		Singleton< ResourceManager >.I.Load( list, ( resources ) =>
			{
				// A null load result keeps the previous holder, so the callback may receive an
				// older holder or null.
				if (resources != null) {
					m_HoldAnimationResource = resources [path];
				}
				if( oncomplete != null ) oncomplete( m_HoldAnimationResource );
			}, null, null );
	}

	/// <summary>
	/// メニューを開いたことを通知する
	/// </summary>
	/// <param name="menu">Menu.</param>
	public void Open(EX2D_GUIController menu)
	{
		this.onOpenMenu(menu);
	}

	/// <summary>
	/// メニューを閉じたことを通知する
	/// </summary>
	/// <param name="menu">Menu.</param>
	public void Close(EX2D_GUIController menu)
	{
		this.onCloseMenu(menu);
	}

	[Serializable]
	public class MenuGroup
	{
		[SerializeField]
		private string m_Name;
		[SerializeField]
		private GameObject[] m_Prefabs = null;
		[SerializeField]
		private string[] m_PrefabNames = null;
		
		public string Name {
			get { return m_Name; }
		}
		
		public GameObject[] Prefabs {
			get { return m_Prefabs; }
			set { m_Prefabs = value; }
		}

		public string[] PrefabNames {
			get { return m_PrefabNames; }
			set { m_PrefabNames = value; }
		}
	}
}
