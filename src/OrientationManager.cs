/*
 * Tracks whether the screen is portrait or landscape from the GUI camera's aspect ratio and
 * resizes cameras to match. Update polls the aspect each frame; a change calls
 * SetOrientationLandscape or SetOrientationPortlait, which size the GUI and sub-cameras and then
 * call OrientationChange. That stores the mode in a static field and notifies subscribers, GUI
 * controllers and the battle camera. It also sets device auto-rotation from a settings string and
 * converts viewport points and sizes into GUI units.
 */
using UnityEngine;
using System.Collections.Generic;


public class OrientationManager : Singleton<OrientationManager>
{
    // 縦画面・横画面のサイズを設定
    public const float PORTRAIT_FOVSIZE = 55.0f;
    public const float LANDSCAPE_FOVSIZE = 45.0f;
    /// <summary>
    /// Orthographic half-heights for the GUI camera; 225 : 400 is 9 : 16, so a 16:9 landscape view
    /// is 400 wide at half-width, matching the portrait half-height.
    /// </summary>
    public const float PORTRAITCAMERASIZE  = 400.0f;
    public const float LANDSCAPECAMERASIZE = 225.0f;
    public const float SCREENWIDTH = 450.0f;
    public const float SCREENHEIGHT = 800.0f;


    public Camera   m_GUICamera;
    public Camera[] m_SubCameras;

    public delegate void OrientationChangeHandler(Orientation o);
    private event OrientationChangeHandler m_OnChangedOrientation;

    public enum Orientation : int {
        UNKNOWN = -1,
        PORTRAIT,   // 縦画面
        LANDSCAPE,  // 横画面
        MAX,
        // As later files name them.
        Portrait = PORTRAIT,
        Landscape = LANDSCAPE,
    }

    /// <summary>
    /// Static, so it defaults to PORTRAIT (value 0), not UNKNOWN, until the first
    /// OrientationChange.
    /// </summary>
    static Orientation  m_CurrentMode;      // 縦表示か横表示か
    /// <summary>
    /// Starts at 0, so the first Update that finds a camera always sees a change and applies an
    /// orientation.
    /// </summary>
    float               m_AspectRate;       // アスペクト比

    public Orientation CurrentMode { get { return m_CurrentMode; } }

    public event OrientationChangeHandler OnChangedOrientation
    {
        add {
            m_OnChangedOrientation += value;
            // A new subscriber is called at once with the current mode, so it need not wait for
            // the next change.
            value(m_CurrentMode);   // 登録時は現在の状態を返す
        }
        remove {
            m_OnChangedOrientation -= value;
        }
    }

    protected override void Initialize() {
    }

    // フレーム始め処理
    void Start(){
        // 参照がなかったなら
        if (m_GUICamera == null)
        {
            // カメラを探す
            m_GUICamera = GameObject.Find("GUI").camera;
        }

	}

    // フレーム処理
    void Update() {

        // 参照がなかったなら
        if (m_GUICamera == null)
        {
            // カメラを探す
            m_GUICamera = GameObject.Find("GUI").camera;
        }

        // ぜったいにだめ
        if ( m_GUICamera == null )
        {
            return;
        }

        // アスペクト比が変わったなら
        if (m_AspectRate != m_GUICamera.aspect)
        {
            // アスペクト比 取得
            m_AspectRate = m_GUICamera.aspect;
            // ログ
            Debug.Log("Changed Orientation".Color(Color.yellow));

            // 1より大きかったならランドスケープであるため、横表示設定をする
            if (m_AspectRate > 1.0f) {
                // Example: 1920x1080 gives an aspect of about 1.78, so landscape; 1080x1920 gives
                // 0.5625, and an aspect of exactly 1.0 also goes to portrait.
                SetOrientationLandscape();
            }
            // そうではない場合、縦画面表示であるため、その設定をしてしまう
            else
            {
                SetOrientationPortlait();
            }
        }

    }

    public ScreenOrientation ParseScreenOrientation(string orientation) {
        ScreenOrientation result = ScreenOrientation.Portrait;
        // Parsing is tried only for names defined in ScreenOrientation, so unmatched strings such
        // as "on" fall back to Portrait instead of throwing.
        if (System.Enum.IsDefined(typeof(ScreenOrientation), orientation)) {
            result = (ScreenOrientation)System.Enum.Parse(typeof(ScreenOrientation), orientation);
        }
        return result;
    }

    public void EnableScreenAutoRotation(SettingModel settingModel) {
        string orientation = settingModel.autorotation;
        // Only the exact string "on" enables auto-rotation; any other value is read as a
        // ScreenOrientation name to lock to.
        bool enable = orientation.Equals("on");
        ScreenOrientation lockOrientation = ParseScreenOrientation(orientation);
        EnableScreenAutoRotation(enable, lockOrientation);
    }

    public void EnableScreenAutoRotation(bool enable, ScreenOrientation lockOrientation) {
        if (enable) {
            Screen.orientation = ScreenOrientation.AutoRotation;
        } else {
            if (lockOrientation == ScreenOrientation.Unknown) {
                // Unknown means lock to whatever orientation the screen has now, by assigning it
                // back.
                ScreenOrientation current = Screen.orientation;
                Screen.orientation = current; // 画面の向きを固定
            } else {
                Screen.orientation = lockOrientation;
            }
        }
    }

    // 横設定
    public void SetOrientationLandscape()
    {
	// GUI設定
        if ( m_GUICamera != null )
        {
            m_GUICamera.orthographicSize = LANDSCAPECAMERASIZE;
        }

		// GUI以外のカメラ設定
        foreach (var camera in m_SubCameras)
        {
			if(camera.isOrthoGraphic)	// 平行投影なら
			{
				// Orthographic sub-cameras already at a GUI size follow the GUI size; others get
				// 168.75, which is 300 scaled by 225/400, and since 168.75 and 300 match neither
				// GUI size such a camera keeps alternating between those two values.
				if(camera.orthographicSize != LANDSCAPECAMERASIZE && camera.orthographicSize != PORTRAITCAMERASIZE)	// 違うカメラ設定時ならば調整する
				{
					camera.orthographicSize = 168.75f;
				} else {
		            camera.orthographicSize = LANDSCAPECAMERASIZE;
                }
			}
			else{		// 透視投影
		            camera.fieldOfView = LANDSCAPE_FOVSIZE;
			}
        }
        // Called after all cameras are resized so listeners notified by OrientationChange see the
        // new sizes.
        OrientationChange(Orientation.LANDSCAPE);
    }

    // 縦設定
    public void SetOrientationPortlait()
    {
	// GUI設定
        if ( m_GUICamera != null )
        {
            m_GUICamera.orthographicSize = PORTRAITCAMERASIZE;
        }

		// GUI以外のカメラ設定
		foreach (var camera in m_SubCameras)
        {
			if(camera.isOrthoGraphic)	// 平行投影なら
			{
		        if(camera.orthographicSize != LANDSCAPECAMERASIZE && camera.orthographicSize != PORTRAITCAMERASIZE)	// 違うカメラ設定時ならば調整する
                {
                    camera.orthographicSize = 300.0f;
                }
                else {
				    camera.orthographicSize = PORTRAITCAMERASIZE;
                }
			}
			else{		// 透視投影
            	camera.fieldOfView = PORTRAIT_FOVSIZE;
			}
        }
        OrientationChange(Orientation.PORTRAIT);
    }

    // 画面モードが変わった場合の処理
    public static void OrientationChange(Orientation orientation)
    {
        // 現在のモードを記憶
        m_CurrentMode = orientation;
        if (Singleton<OrientationManager>.I.m_OnChangedOrientation != null)
        {
            Singleton<OrientationManager>.I.m_OnChangedOrientation(orientation);
        }



        // Outside play mode, or with no GUI manager instance, all loaded EX2D_GUIController
        // objects are searched and only active ones notified; otherwise only the controllers in
        // the GUI manager's MenuDict are.
        if (!UnityEngine.Application.isPlaying || Singleton<GUIManager>.I == null) {
            // 実行中でない場合は FindObjectsOfType でGUIを取得する。
            foreach (var gui in FindObjectsOfType (typeof(EX2D_GUIController)) as EX2D_GUIController[]) {
                if (gui != null && gui.gameObject.activeSelf) {
                    gui.OnOrientationChanged (orientation);
                }
            }
        }else{

			Dictionary<string, EX2D_GUIController> dict = GUIManager.GetInstance ().MenuDict;
			// Keys are copied first so a controller's callback can add or remove menus without
			// breaking the loop; TryGetValue then skips keys removed meanwhile.
			List<string> keys = new List<string> (dict.Keys);
			foreach (var key in keys) {
				EX2D_GUIController value = null;
				if (dict.TryGetValue (key, out value)) {
					value.OnOrientationChanged (orientation);
				}
			}

        }

        // The battle camera is notified only in the Battle scene and only when a BattleManager
        // exists.
        if (SceneManager.Scene.Battle == Singleton<SceneManager>.I.m_CurrentScene)
        {
            if(BattleManager.I == null)
            {
                return;
            }
            var camera = Singleton<BattleManager>.I.BattleCamera;
            if (camera != null)
            {
                camera.OnOrientationChanged(orientation);
            }
        }
    }

    // UI座標計算
    public static Vector3 CalcPosition(Transform viewRoot, Vector3 viewportPoint, float zPosition) {
        if (viewRoot) {
            ResolutionScaleOrientationHandler handler = viewRoot.GetComponent<ResolutionScaleOrientationHandler>();
            if (handler) {
                return handler.CalcPosition(viewRoot, viewportPoint, zPosition);
            }
        }
        
        // Fallback when viewRoot has no ResolutionScaleOrientationHandler: the GUI camera's
        // orthographic size, or 400 if there is none.
        float orthographicSize = PORTRAITCAMERASIZE;
        if (Singleton<GUIManager>.I != null && Singleton<GUIManager>.I.GUICamera != null) {
            orthographicSize = Singleton<GUIManager>.I.GUICamera.orthographicSize;
        }

        // Centres the viewport point and scales it by the view extent; e.g. size 400 on a
        // 1080x1920 screen, point (1, 0.75) gives x = 0.5*800*0.5625 = 225 and y = 0.25*800 = 200.
        var v = new Vector3(
            (viewportPoint.x - 0.5f) * orthographicSize * 2f * Screen.width / Screen.height,
            (viewportPoint.y - 0.5f) * orthographicSize * 2f,
            0f
        );

        if (viewRoot) {
            v = viewRoot.TransformPoint(v);
        }

        // zPosition replaces z after the transform, so viewRoot does not affect depth.
        return new Vector3(v.x, v.y, zPosition);
    }

    //サイズ計算
    public static Vector2 CalcSizeForLandscape(Vector2 size)
    {
        Vector2 ret;
        // Scales a fraction of the view into units 450 high; on 1920x1080, size (1, 1) gives (800,
        // 450).
        ret.x = SCREENWIDTH * Screen.width / Screen.height * size.x;
        ret.y = SCREENWIDTH * size.y;
        return ret;
    }
    public static Vector2 CalcSizeForPortrait(Vector2 size) {
        Vector2 ret;
        // On 1080x1920, size (1, 1) gives (450, 800).
        ret.x = SCREENHEIGHT * Screen.width / Screen.height * size.x;
        ret.y = SCREENHEIGHT * size.y;
        return ret;
    }


}
