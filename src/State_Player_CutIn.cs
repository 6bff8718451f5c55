/*
 * Runs a player's cut-in. OnEnter moves the player model and the weapon renderers onto the CutIn
 * render layer. It picks the upper or lower cut-in camera rig depending on whether the owner is
 * the host, sets the rig's motion from the weapon type, shows the title UI and starts the camera
 * viewport at zero width. Update then slides the viewport open over slideTime and holds it; at 1.4
 * seconds it hides the title and slides the viewport out, and at Duration it returns the owner to
 * its previous state. OnExit reverses the layer, camera and animator changes.
 */
using UnityEngine;

/// <summary>
/// カットイン状態
/// </summary>
public class State_Player_CutIn : State<CharacterBase>
{
    /// <summary>
    /// Total cut-in length in seconds. Update leaves the state once the accumulated time reaches
    /// this value.
    /// </summary>
    public const float Duration = 1.6f;
    /// <summary>
    /// Seconds taken by the viewport to slide in, and again to slide out.
    /// </summary>
    const float slideTime = 0.2f;

    public Player Owner
    {
        get { return (Player)base.Owner; }
    }

    /// <summary>
    /// Set in OnEnter and cleared in OnExit. Update and LateUpdate dereference these fields, so
    /// they only work while the state is active.
    /// </summary>
    CutInCameraController _cutInCameraController;
    Camera _cutInCamera;

    float _time;
    /// <summary>
    /// Makes HideTitle run once per entry. Update sets it when the slide-out starts, and OnExit
    /// checks it so an early exit still hides the title.
    /// </summary>
    bool _hiding;

    /// <summary>
    /// The host player uses the upper camera and every other player uses the lower one. OnEnter and
    /// Update branch on this value.
    /// </summary>
    public CutInCameraType CameraType
    {
        get
        {
            if (Singleton<CoopManager>.I.IsHostPlayer(Owner.Id))
            {
                return CutInCameraType.UpperCamera;
            }
            else
            {
                return CutInCameraType.LowerCamera;
            }
        }
    }

    float CutInWidth
    {
        get
        {
            // Target viewport width as a fraction of the screen. It is 0.6 when the battle camera
            // is landscape (aspect > 1) and full width otherwise.
            return Singleton<BattleManager>.I.BattleCamera.CachedCamera.aspect > 1f ? .6f : 1f;
        }
    }

    public override void OnEnter ()
    {
        base.OnEnter();
        // Reset on every entry so the slide timeline and the single title hide start over.
        _time = 0;
        _hiding = false;

        // Playerの見えるオブジェクトをCutIn用レンダリングレイヤーに変更
        Owner.CacheTrans.Find("Model/Skeleton(Clone)").gameObject.layer = Layers.GetLayer("CutIn");
        foreach (var comp in Owner.WeaponControl.Weapon.GetComponentsInChildren<Renderer>())
        {
            comp.gameObject.layer = Layers.GetLayer("CutIn");
        }
        
        // カットイン用のモーション＆カメラを初期化
        string cutInCameraPath = CameraType == CutInCameraType.UpperCamera ? 
                "Camera/UpperCutInCameraController" : "Camera/LowerCutInCameraController"; //暫定対応、他力本願
        _cutInCameraController = UnityUtils.GetComponent<CutInCameraController>(
            UnityUtils.FindGameObject(cutInCameraPath, true), true);
            
        // Weapon types without a cut-in motion log an error and fall back to the Blade motion, so
        // Play still has a motion to run.
        switch (Owner.Parameter.WeaponParam.GetWeaponType())
        {
        case WeaponParameter.TYPE.BLADE:
            _cutInCameraController.ChangeMoitonType(CutInCameraMoitonType.Blade);
            break;
        case WeaponParameter.TYPE.LANCE:
            _cutInCameraController.ChangeMoitonType(CutInCameraMoitonType.Lance);
            break;
        case WeaponParameter.TYPE.HAMMER:
            _cutInCameraController.ChangeMoitonType(CutInCameraMoitonType.Hammer);
            break;
        case WeaponParameter.TYPE.GLOVE:
            _cutInCameraController.ChangeMoitonType(CutInCameraMoitonType.Glove);
            break;
        case WeaponParameter.TYPE.ROD:
            _cutInCameraController.ChangeMoitonType(CutInCameraMoitonType.Rod);
            break;
        default:
            Debug.LogError("This weapon has no cut-in motion!");
            _cutInCameraController.ChangeMoitonType(CutInCameraMoitonType.Blade); // runtimeエラー防止にdefaultのモーションを設定しておく
            break;
        }

        // カットイン再生
        _cutInCameraController.Play();

        // カメラオン
        _cutInCamera = _cutInCameraController.GetComponentInChildren<Camera>();
        // The camera is enabled here but given zero width below, so nothing shows until Update
        // widens it.
        _cutInCamera.enabled = true;

        // タイトル表示
        ShowTitle();

        // カットインカメラ
        if (CameraType == CutInCameraType.UpperCamera)
        {
            // The upper camera is anchored at the left edge (x = 0) and grows to the right as
            // Update increases its width.
            var rect = _cutInCamera.rect;
            rect.width = 0;
            rect.x = 0;
            _cutInCamera.rect = rect;
        }
        else if (CameraType == CutInCameraType.LowerCamera)
        {
            // The lower camera starts at the right edge (x = 1). Update keeps x at 1 minus the
            // width so it grows to the left.
            var rect = _cutInCamera.rect;
            rect.width = 0;
            rect.x = 1;
            _cutInCamera.rect = rect;
        }

        // カットイン時モーション
        Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("CutIn"), true);
    }

    public override void OnExit ()
    {
        base.OnExit();

        if (!_hiding)
        {
            _hiding = true;
            HideTitle();
        }
        
        // Playerの見えるオブジェクトをCutIn用レンダリングレイヤーから戻す
        Owner.CacheTrans.Find("Model/Skeleton(Clone)").gameObject.layer = Layers.GetLayer("StageObject");
        foreach (var comp in Owner.WeaponControl.Weapon.GetComponentsInChildren<Renderer>())
        {
            comp.gameObject.layer = Layers.GetLayer("Default");
        }
        // カットインカメラ切る
        _cutInCamera.enabled = false;
        _cutInCamera = null;
        _cutInCameraController = null;

        // カットイン時モーション解除
        Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("CutIn"), false);
    }

    void Update ()
    {
        _time += Time.deltaTime;
        
        // The state change happens before any rect update in the frame where Duration is reached.
        if (_time >= Duration)
        {
            Owner.State.Change(Owner.State.Prev, true);
            return;
        }
        
        // 幅出し
        if (_time < 1.4f)
        {
            // Slide-in example with width 0.6 at _time 0.1: the fraction 0.1/0.2 gives a width of
            // 0.3, and the lower camera's x becomes 0.7.
            var rect = _cutInCamera.rect;
            rect.width = Mathf.Lerp(0, CutInWidth,
                Mathf.Clamp01(_time / (slideTime)));
            if (CameraType == CutInCameraType.LowerCamera)
            {
                rect.x = 1 - rect.width;
            }
            _cutInCamera.rect = rect;
        }

        // 幅ひっこめ
        if (_time >= 1.4f)
        {
            // The title is hidden at the first frame of the slide-out, not at exit.
            if (!_hiding)
            {
                _hiding = true;
                HideTitle();
            }
            var rect = _cutInCamera.rect;
            // By 1.4 seconds, _time/slideTime is clamped to 1, so the width stays at CutInWidth
            // while x moves the viewport off screen.
            rect.width = Mathf.Lerp(0, CutInWidth,
                Mathf.Clamp01(_time / (slideTime)));

            if (CameraType == CutInCameraType.UpperCamera)
            {
                // Example at _time 1.5: x = (1.5 - 1.4)/0.2 = 0.5, so the upper viewport has moved
                // halfway to the right.
                rect.x = Mathf.Clamp01((_time - 1.4f) / (slideTime));
            }
            else if (CameraType == CutInCameraType.LowerCamera)
            {
                // Example with width 0.6 at _time 1.5: x = 1 - 0.6 - 0.5 = -0.1, so the lower
                // viewport moves left past the edge.
                rect.x = 1 - rect.width - Mathf.Clamp01((_time -
                    1.4f) / (slideTime));
            }
            _cutInCamera.rect = rect;
        }
    }

    void LateUpdate ()
    {
        var prevPos = _cutInCameraController.transform.position.ToString();
        // Each frame, the rig's current world position is treated as a point local to the owner
        // and mapped through the owner's transform. The owner's rotation is also prepended to the
        // rig's rotation.
        _cutInCameraController.transform.position = Owner.CacheTrans.TransformPoint(_cutInCameraController.transform.position);
        _cutInCameraController.transform.rotation = Owner.CacheTrans.rotation * _cutInCameraController.transform.rotation;
        Debug.Log(prevPos + " -> " + _cutInCameraController.transform.position.ToString());
    }

    /// <summary>
    /// Shows the logo, activates the background switch object, and calls Show on each
    /// AllSlingBackground under its current background.
    /// </summary>
    void ShowTitle ()
    {
        AllSlingUI.I.Logo.Show();
        AllSlingUI.I.BackgroundSwitch.gameObject.SetActive(true);
        var backgrounds = AllSlingUI.I.BackgroundSwitch.Current;
        foreach (var bg in backgrounds.GetComponentsInChildren<AllSlingBackground>())
        {
            bg.Show();
        }
    }

    /// <summary>
    /// Gathers the yield returned by each background's Hide. The switch object is deactivated only
    /// after all of them finish, so the hide animations can play out.
    /// </summary>
    void HideTitle ()
    {
        AllSlingUI.I.Logo.Hide();
        var yields = new System.Collections.Generic.List<YieldInstruction>();
        var backgrounds = AllSlingUI.I.BackgroundSwitch.Current;
        foreach (var bg in backgrounds.GetComponentsInChildren<AllSlingBackground>())
        {
            yields.Add(bg.Hide());
        }
        this.InvokeAfterCoroutine(UnityUtils.WaitAll(this, yields), () =>
        {
            AllSlingUI.I.BackgroundSwitch.gameObject.SetActive(false);
        });
    }
}
