/*
 * Owns the GUI background sprite and the fade sprite over it, and drives screen transitions by
 * tweening the fade sprite's color with iTween. Transition and ChangeBg first fade to an opaque
 * color. In the tween's completion they swap the background, using a local Resources texture under
 * bg/ or else a remote image, and open the next panel. FadeIn then clears the fade sprite and
 * resets IsFading. The cached bgSet is shared by the change methods, AssignBgTexture and
 * OrientationChanged, so each change sets the size used later. Initialize must run first so the
 * mask and GUI BG camera fields are filled.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIBgManager : Singleton<GUIBgManager>
{
    /// <summary>
    /// BG設定一覧
    /// </summary>
    public List<GUIBgSet> BgList;
    /// <summary>
    /// BGスプライト
    /// </summary>
    [SerializeField]
    exSprite m_Background;
    public exSprite Background
    {
        get { return this.m_Background; }
        set { this.m_Background = value; }
    }
    /// <summary>
    /// フェード用スプライト
    /// </summary>
    [SerializeField]
    exSprite m_Foreground;
    public exSprite Foreground
    {
        get { return this.m_Foreground; }
        set { this.m_Foreground = value; }
    }
    /// <summary>
    /// ローカルでの背景画像名とリモートでの背景画像名のマップ
    /// </summary>
    private Dictionary<string, string> bgSetRemoteName = new Dictionary<string, string>() 
    {
        { "bg_02", "talk/bg_02" },
        { "bg_party", "talk/bg_party" },
        { "BG_Colosseum", "talk/BG_Colosseum"},
    };

    /// <summary>
    /// ガチャシーン
    /// </summary>
    public static readonly string GachaScene = "Gacha";

	/// <summary>
	/// Destroyed at every background change: in TransitionImpl and ChangeBg once the screen is
	/// opaque, and at once in ChangeBGWithNoFade. Null means there is nothing to destroy.
	/// </summary>
	public GameObject Instance = null;

	/// <summary>
	/// Set to true when any fade starts. Only FadeIn's completion sets it back to false, so after
	/// FadeOut, or ChangeBg with the Gacha name, it stays true until a FadeIn runs.
	/// </summary>
	public bool IsFading = false;

    /// <summary>
    /// キャッシュBG設定
    /// </summary>
    GUIBgSet bgSet;
    /// <summary>
    /// Found by the path GUI/Mask in Initialize. The transition and quest fade methods use it and
    /// its sprite directly, so they depend on Initialize having found it.
    /// </summary>
    GameObject m_Mask;
    exSpriteBorder m_MaskSprite;
    Camera m_GUIBGCamera;

    /// <summary>
    /// 初期化処理
    /// </summary>
    protected override void Initialize()
    {
        this.m_Mask = GameObject.Find("GUI/Mask");
        if (this.m_Mask != null)
        {
            this.m_MaskSprite = this.m_Mask.GetComponent<exSpriteBorder>();
        }
        // Caches this object's camera. TransitionImpl resizes it per orientation and zoom, and
        // enables it only when the requested background name is in BgList.
        m_GUIBGCamera = camera;

        // Notifies the scene manager only when a handler is registered, and only after the mask
        // and camera fields above are set.
        if (Singleton<SceneManager>.I.OnGUIBgManagerIntialized != null)
        {
            Singleton<SceneManager>.I.OnGUIBgManagerIntialized();
        }
    }

    /// <summary>
    /// 背景画像のチェック
    /// </summary>
    public void CheckBackgroundFiles()
    {
        // Passes 0.4 times the entry's index as the fourth argument, so the three mapped images
        // get 0, 0.4 and 0.8 in enumeration order.
        int i = 0;
        foreach (var bgSet in bgSetRemoteName)
        {
            Debug.Log("[GUIBgManager:g] Reloading BG : " + bgSet.Value);
            Singleton<HTTPRequest2>.I.LoadImage(bgSet.Value, null, null, 0.4f * i, false);
            i++;
        }
    }

    /// <summary>
    /// ガチャシーンを考慮したBG交換
    /// </summary>
    /// <param name="name">交換後BG名</param>
    public void ChangeBg(string name)
    {
        // Runs the full fade-out with no callback at full black.
        ChangeBg(name, null);
    }

	/// <summary>
	/// Starts the black fade from the fade sprite's current alpha, so a transition begun while
	/// partly faded continues from there instead of jumping.
	/// </summary>
	public void Transition(EX2D_GUIController from, EX2D_GUIController to, Action OnCompleteFadeOut = null, Action OnCompleteFadeIn = null, string bgName = null, bool zoom = false, bool req_my = true)
	{
		Debug.Log("Transition");
		TransitionImpl(from, to, Foreground.color.a, OnCompleteFadeOut, OnCompleteFadeIn, Color.black, bgName, zoom, req_my);
	}

	/// <summary>
	/// Same flow as Transition, but fades through white, and both callbacks must be passed.
	/// </summary>
	public void TransitionWhiteOut(EX2D_GUIController from, EX2D_GUIController to, Action OnCompleteFadeOut, Action OnCompleteFadeIn, string bgName = null, bool zoom = false, bool req_my = true)
	{
		TransitionImpl(from, to, Foreground.color.a, OnCompleteFadeOut, OnCompleteFadeIn, Color.white, bgName, zoom, req_my);
	}

	/// <summary>
	/// Lets the caller give the starting alpha instead of reading it from Foreground.
	/// </summary>
	public void Transition(EX2D_GUIController from, EX2D_GUIController to, float startBgAlpha, Action OnCompleteFadeOut,
		Action OnCompleteFadeIn, string bgName = null, bool zoom = false, bool req_my = true)
	{
		TransitionImpl(from, to, startBgAlpha, OnCompleteFadeOut, OnCompleteFadeIn, Color.black, bgName, zoom, req_my);
	}

	/// <summary>
	/// Disables both controllers, then tweens the fade sprite over 0.125s to the opaque fadeColor.
	/// All swap work runs in that tween's oncomplete. Only the Gacha branch in this method sets
	/// ControllerEnabled back to true.
	/// </summary>
	private void TransitionImpl(EX2D_GUIController from, EX2D_GUIController to, float startBgAlpha, Action OnCompleteFadeOut,
		Action OnCompleteFadeIn, Color fadeColor, string bgName = null, bool zoom = false, bool req_my = true)
	{		
		// Both colors keep fadeColor's RGB, so only alpha moves; for example, black with
		// startBgAlpha 0.3 tweens from (0,0,0,0.3) to (0,0,0,1).
		Color fromAlpha = new Color(fadeColor.r, fadeColor.g, fadeColor.b, startBgAlpha);
		Color zeroAlpha = new Color(fadeColor.r, fadeColor.g, fadeColor.b, 0.0f);

		if (from != null)
			from.ControllerEnabled = false;

		if (to != null)
			to.ControllerEnabled = false;

		IsFading = true;
		// The mask stays shown for the whole transition; only the Gacha branch fades it out and
		// hides it again.
		m_Mask.SetActive(true);
		iTween.ValueTo(base.gameObject, iTween.Hash(
			"from", fromAlpha,
			"to", fadeColor,
			"time", 0.125f,
			"onupdate", (Action<Color>)((color) =>
				{
					Foreground.color = color;
					Foreground.Commit();
					Foreground.gameObject.SetActive(true);
				}),
			"oncomplete", (Action<Color>)((color) =>
				{

					// The size is reset from the orientation before the zoom step, so zooming on
					// successive transitions does not compound.
					if (OrientationManager.I.CurrentMode == OrientationManager.Orientation.PORTRAIT)
					{
						this.m_GUIBGCamera.orthographicSize = 400;
					}
					else
					{
						this.m_GUIBGCamera.orthographicSize = 225;
					}

					if (zoom == true)
					{
						// Zoom takes three quarters of the size (portrait 400 becomes 300,
						// landscape 225 becomes 168.75) and lowers the background to y -100.
						// Without zoom, y goes back to 0.
						this.m_GUIBGCamera.orthographicSize = this.m_GUIBGCamera.orthographicSize / 4 * 3;
						this.Background.transform.localPosition = new Vector3(this.Background.transform.localPosition.x, -100, this.Background.transform.localPosition.z);
					}
					else
					{
						this.Background.transform.localPosition = new Vector3(this.Background.transform.localPosition.x, 0, this.Background.transform.localPosition.z);
					}

					// These steps run while the screen is fully covered, in this order: destroy
					// Instance, close the old panel, then run the fade-out callback.
					if (Instance != null)
						Destroy(Instance);

					if (from != null)
					{
						from.ClosePanel();
					}
					if (OnCompleteFadeOut != null)
					{
						OnCompleteFadeOut();
					}

					Resources.UnloadUnusedAssets();
					// Leaving Menu_Gacha or Menu_GouseiMain (exact type match, so subclasses do
					// not count) destroys the object named GachaRoot while the mask is kept shown.
					if (from != null && (from.GetType() == typeof(Menu_Gacha) || from.GetType() == typeof(Menu_GouseiMain)))
					{
						m_MaskSprite.color = m_MaskSprite.color;
						m_MaskSprite.Commit();
						m_Mask.SetActive(true);
						Destroy(GetGachaRoot());
					}

					camera.isOrthoGraphic = true;
					// A null bgName keeps the current background and camera. An empty name is not
					// looked up in BgList; it disables the GUI BG camera without logging an error.
					if (bgName != null)
					{
						if (bgName == GUIBgManager.GachaScene)
						{
							// Returns early. After the additive scene load, the new panel is
							// opened, and its CompleteOpen fades the mask out over 0.25s, fades
							// in, and re-enables both controllers. to is dereferenced here, so it
							// must not be null on this path.
							StartCoroutine(LoadGachaScene(() =>
							{
								to.CompleteOpen = () =>
								{
									iTween.ValueTo(m_Mask.gameObject, iTween.Hash(
										"from", fadeColor,
										"to", zeroAlpha,
										"time", 0.25f,
										"onupdate", (Action<Color>)((colorOut) =>
										{
											m_MaskSprite.color = colorOut;
											m_MaskSprite.Commit();
										}),
										"oncomplete", (Action<Color>)((colorOut) =>
										{
											m_Mask.SetActive(false);
										})
									));

									FadeIn();

									if (from != null)
										from.ControllerEnabled = true;

									if (to != null)
										to.ControllerEnabled = true;

									if (OnCompleteFadeIn != null)
									{
										OnCompleteFadeIn();
									}
								};
								to.OpenPanel("None", req_my);
							}));
							return;
						}
						else
						{
							// The match is stored in the shared bgSet field, so later size updates
							// use this entry; a miss sets the field to null.
							bgSet = BgList.Find(
								(GUIBgSet c) => { return c.name == bgName; }
							);

							if (bgSet != null)
							{
								m_GUIBGCamera.enabled = true;
								LoadBgToAssign(bgSet);
							}
							else
							{
								if (bgName != string.Empty)
								{
									Debug.LogError("[GUIBgManager] specified BgName is not found. : " + bgName);
								}
								m_GUIBGCamera.enabled = false;
							}
						}
					}

					// Hooking FadeIn to CompleteOpen keeps the fade sprite opaque until the new
					// panel reports that it has opened. With no target panel, the fade-in starts
					// at once.
					if (to != null)
					{
						to.CompleteOpen = () =>
						{
							FadeIn(OnCompleteFadeIn);
						};
						to.OpenPanel("None", req_my);
					}
					else
					{
						FadeIn(OnCompleteFadeIn); // 元々が backbuttonmode normal_back の whiteout 無しだった場合。
					}
				})
		));
	}

    /// <summary>
    /// BGを黒塗りにする。
    /// </summary>
    public void SetBgBlack()
    {
        // Only hides the background object; the texture and bgSet are left as they were.
        Background.gameObject.SetActive(false);
    }

    /// <summary>
    /// フェードアウト⇒フェードイン時のBG交換
    /// </summary>
    /// <param name="name">交換後BG名</param>
    /// <param name="action">初期画面のオープンを行うメソッド</param>
    public void ChangeBg(string name, System.Action action)
    {
        if (!this.Background.active)
        {
            this.Background.active = true;
        }
        IsFading = true;

        // Looked up before the fade starts. A name not in BgList leaves bgSet null, and the
        // current texture stays in place.
        bgSet = BgList.Find(
            (GUIBgSet c) => { return c.name == name; }
        );
        Foreground.gameObject.SetActive(true);

        // Always starts from fully transparent black, unlike Transition, which starts from the
        // sprite's current alpha.
        iTween.ValueTo(base.gameObject, iTween.Hash(
            "from", new Color(0, 0, 0, 0),
            "to", Color.black,
            "time", 0.125f,
            "onupdate", (Action<Color>)((color) =>
            {
                Foreground.color = color;
                Foreground.Commit();
                Foreground.gameObject.SetActive(true);
            }),
            "oncomplete", (Action<Color>)((color) =>
            {
                if (Instance != null)
                    Destroy(Instance);

                // action runs at full black, before the new background is assigned, so anything it
                // opens appears under cover.
                if (action != null)
                {
                    action();
                }

                // For the Gacha name nothing more happens here: no background load and no FadeIn.
                // The fade sprite stays opaque and IsFading stays true until another fade-in runs.
                if (name == GUIBgManager.GachaScene)
                {
                }
                else
                {
                    camera.isOrthoGraphic = true;
                    if (bgSet != null)
                    {
                        LoadBgToAssign(bgSet);
                    }
                    FadeIn();
                }
            })
        ));
    }

    /// <summary>
    /// BGを切り替える
    /// </summary>
    /// <param name="name">交換後BG名</param>
    /// <param name="complete">切り替え完了時に呼ぶメソッド</param>
    public void ChangeBGWithNoFade(string name, System.Action complete = null)
    {
        if (!this.Background.active)
        {
            this.Background.active = true;
        }

        // No fade on this path. A name in BgList is assigned and complete runs at once, unless the
        // texture has to be fetched remotely.
        bgSet = BgList.Find(
            (GUIBgSet c) => { return c.name == name; }
        );

        if (Instance != null)
            Destroy(Instance);

        camera.isOrthoGraphic = true;
        if (bgSet != null)
        {
            LoadBgToAssign(bgSet);
            if (complete != null) complete();
        }
        else
        {
            // 背景がnullの場合はダイアログＢＧを決め打ちでここでロード
            this.UnloadBgTexture();
            this.Background.gameObject.SetActive(true);

            // For a name not in BgList, the old texture is already unloaded and the name itself is
            // requested remotely. complete runs only when that image arrives, and never for a null
            // or empty name.
            if (!string.IsNullOrEmpty(name))
            {
                Singleton<HTTPRequest2>.I.LoadImage(name, (Texture2D image, string image_path) =>
                {
                    this.AssignBgTexture(image);
                    if (complete != null) complete();
                }, null);
            }
        }
    }

    /// <summary>
    /// Goes through ChangeBg, so the screen fades to black, runs action, and then stays opaque.
    /// </summary>
    public void ChangeGachaBG(System.Action action)
    {
        ChangeBg(GUIBgManager.GachaScene, action);
    }

    public void OrientationChanged(OrientationManager.Orientation orientation)
    {
        float aspect = 1f;

        // Portrait keeps the listed size; landscape scales both sides by the GUI camera aspect.
        // Without a bgSet from an earlier background change, the size is left as it is.
        if (orientation == OrientationManager.Orientation.LANDSCAPE)
        {
            aspect = GUIManager.I.GUICamera.aspect;
        }

        if (bgSet == null)
        {
            return;
        }

        // For example, a bgSet size of (640, 960) with aspect 1.5 gives a 960 by 1440 sprite.
        Background.width = bgSet.size.x * aspect;
        Background.height = bgSet.size.y * aspect;
        Background.Commit();
    }

    /// <summary>
    /// Covers the screen at once by setting both the mask and the fade sprite to opaque black;
    /// FadeIn4Quest clears both.
    /// </summary>
    public void FadeOut4Quest()
    {
        m_Mask.SetActive(true);
        m_MaskSprite.color = Color.black;
        m_MaskSprite.Commit();
        Foreground.color = Color.black;
        Foreground.gameObject.SetActive(true);
        Foreground.Commit();
    }

    public void FadeIn4Quest()
    {
        // The mask clears over 0.5s while FadeIn clears the fade sprite over 0.125s; both start in
        // the same call.
        iTween.ValueTo(m_Mask.gameObject, iTween.Hash(
            "from", Color.black,
            "to", new Color(0, 0, 0, 0),
            "time", 0.5f,
            "onupdate", (Action<Color>)((color) =>
            {
                m_MaskSprite.color = color;
                m_MaskSprite.Commit();
            }),
            "oncomplete", (Action<Color>)((color) =>
            {
                m_Mask.SetActive(false);
            })
        ));
        FadeIn();
    }

    /// <summary>
    /// Always tweens from opaque black to clear in 0.125s, whatever the sprite's current color. It
    /// then hides the sprite, clears IsFading, and calls complete.
    /// </summary>
    public void FadeIn(System.Action complete = null)
    {
        IsFading = true;

        iTween.ValueTo(base.gameObject, iTween.Hash(
            "from", Color.black,
            "to", new Color(0, 0, 0, 0),
            "time", 0.125f,
            "onupdate", (Action<Color>)((color) =>
            {
                Foreground.color = color;
                Foreground.Commit();
            }),
            "oncomplete", (Action<Color>)((color) =>
            {
                Foreground.gameObject.SetActive(false);

                IsFading = false;

                if (complete != null) complete();
            })
        ));
    }

    /// <summary>
    /// Leaves the fade sprite shown at opaque black; IsFading remains true until a FadeIn.
    /// </summary>
    public void FadeOut(System.Action complete = null)
    {
        IsFading = true;

        Foreground.gameObject.SetActive(true);
        
        iTween.ValueTo(base.gameObject, iTween.Hash(
            "from", new Color(0, 0, 0, 0),
            "to", Color.black,
            "time", 0.125f,
            "onupdate", (Action<Color>)((color) =>
            {
                Foreground.color = color;
                Foreground.Commit();
            }),
            "oncomplete", (Action<Color>)((color) =>
            {
                if (complete != null) complete();
            })
        ));
    }

    /// <summary>
    /// BGに使用していたテクスチャを解除する
    /// </summary>
    private void UnloadBgTexture()
    {
        // Any exception from reading or clearing the current texture is swallowed, so callers
        // always go on to assign the new texture.
        try
        {
            Resources.UnloadAsset(this.Background.renderer.material.GetTexture("_MainTex"));
            this.Background.renderer.material.SetTexture("_MainTex", null);
        }
        catch { }
    }

    /// <summary>
    /// BGにテクスチャを設定する
    /// </summary>
    /// <param name="texture">設定するテクスチャ</param>
    private void AssignBgTexture(Texture2D texture)
    {
        this.Background.renderer.material.SetTexture("_MainTex", texture);
        // The size comes from the cached bgSet rather than a parameter. With bgSet null, the
        // sprite keeps its previous width and height.
        if (bgSet != null)
        {
            Background.width = bgSet.size.x;
            Background.height = bgSet.size.y;
        }
        Background.Commit();
    }

    /// <summary>
    /// BGテクスチャを読み込んで割り当てる
    /// </summary>
    /// <param name="bgSet">割り当てるBG設定</param>
    private void LoadBgToAssign(GUIBgSet bgSet)
    {
        // Tries the local Resources texture bg/<name> first. Only when it is absent is the image
        // fetched remotely, using the mapped path for the three listed names and the plain name
        // otherwise (bg_party becomes talk/bg_party).
        var tex = Resources.Load("bg/" + bgSet.name) as Texture2D;
        if(tex == null)
        {
            var remoteName = bgSet.name;
            if(bgSetRemoteName.ContainsKey(bgSet.name))
            {
                remoteName = bgSetRemoteName[bgSet.name];
            }
            // In the remote case, the old texture stays on screen until the download callback
            // swaps it.
            Singleton<HTTPRequest2>.I.LoadImage(remoteName, (Texture2D image, string image_path) =>
            {
                // テクスチャの割り当て
                this.UnloadBgTexture();
                this.AssignBgTexture(image);
                this.Background.gameObject.SetActive(true);
            }, null);
        }
        else
        {
            // テクスチャの割り当て
            this.UnloadBgTexture();
            this.AssignBgTexture(tex);
            this.Background.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// ガチャシーンのロードと再利用可能化
    /// </summary>
    private IEnumerator LoadGachaScene(Action action)
    {
        // Hides the background sprite before the additive Gacha scene load; action runs once the
        // load has finished.
        Background.gameObject.SetActive(false);

        AsyncOperation async = Application.LoadLevelAdditiveAsync(GUIBgManager.GachaScene);
        yield return async;
        action();
    }

    public GameObject GetGachaRoot()
    {
        return GameObject.Find("GachaRoot");
    }

    /// <summary>
    /// Returns null when no GachaRoot/GachaController object exists, as when the Gacha scene is not
    /// loaded.
    /// </summary>
    public GachaController GetGachaController()
    {
        // ガチャシーンは複数以上ロードされることはありえない
        GameObject go = GameObject.Find("GachaRoot/GachaController");
        if (go == null)
            return null;
        return go.GetComponent<GachaController>();
    }
}

/// <summary>
/// 背景設定保持クラス
/// </summary>
[System.Serializable]
public class GUIBgSet
{
    /// <summary>
    /// 名前
    /// </summary>
    public string name;
    /// <summary>
    /// 横幅と高さ
    /// </summary>
    public Vector3 size;
}
