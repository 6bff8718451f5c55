/*
 * Screen-space marker that follows a battle character. Each LateUpdate projects the owner's
 * position, raised by half its max bounds height, through the battle camera into a clamped
 * viewport position for a sprite drawn by the GUI camera. Play stores the owner and starts a 0.2 s
 * scale-in tween. When that finishes it chains a fade-and-grow tween that waits 0.3 s and lasts
 * the given duration; the fade then hides the sprite and passes the effect to EffectManager to
 * destroy.
 */
using UnityEngine;
using System.Collections;

public class WeaknessEffect : EffectBase
{
    [SerializeField]
    private exSprite sprite;
    [SerializeField]
    private exViewportPosition viewPort;

    #region value
    private Camera guiCamera;
    private Camera battleCamera;
    private Transform cacheTrans;
    private float depth;
    #endregion

    #region property
    /// <summary>
    /// 再生中判定
    /// </summary>
    public bool IsShowing { get; private set; }
    public CharacterBase Owner { get; private set; }
    #endregion

    #region override func
    protected override void Awake()
    {
        Init();
    }
    #endregion

    /// <summary>
    /// 初期化
    /// </summary>
    void Init()
    {
        guiCamera = Singleton<GUIManager>.I.GUICamera;
        battleCamera = Singleton<BattleManager>.I.BattleCamera.camera;
        // The marker sits at z = -10 while shown; Hide's completion resets depth to 0.
        depth = -10f;
        cacheTrans = transform;
        sprite.renderCamera = guiCamera;
        sprite.renderer.enabled = false;
        IsShowing = false;
        EnableAutoDestroy = true;
    }

    /// <summary>
    /// UI系の更新処理
    /// </summary>
    void LateUpdate()
    {
        if (Owner != null)
        {
            UpdateViewPortPosition(Owner.CacheTrans.position.AddY(Owner.GetMaxBounds().y / 2));
        }
    }

    /// <summary>
    /// ビューポート更新
    /// </summary>
    public void UpdateViewPortPosition(Vector3 target)
    {
        var vector = battleCamera.WorldToViewportPoint(target);
        // Clamping keeps the marker on screen, and y is first lowered by 0.05. For example, an
        // owner projected to (1.2, -0.3) lands at (0.905, 0.07).
        viewPort.x = Mathf.Clamp(vector.x, 0.07f, 0.905f);
        viewPort.y = Mathf.Clamp(vector.y - 0.05f, 0.07f, 0.905f);
        cacheTrans.position = cacheTrans.position.MergeZ(depth);
    }

    /// <summary>
    /// 終了している場合はtrueが返る
    /// </summary>
    public override bool IsStop()
    {
        return !IsShowing;
    }

    /// <summary>
    /// 再生している場合はtrueが返る
    /// </summary>
	public override bool IsPlaying()
    {
        return IsShowing;
    }

    /// <summary>
    /// 再生する
    /// </summary>
    public void Play(CharacterBase Owner, float duration)
    {
        this.Owner = Owner;
        Show(duration);
    }

    /// <summary>
    /// 停止する
    /// </summary>
    public override void Stop()
    {
        // Zero time and zero delay make the hide finish almost at once, but it still runs the same
        // cleanup and DestroyEffect.
        Hide(0, 0);
    }

    /// <summary>
    /// エフェクトを見せる
    /// </summary>
    void Show(float duration)
    {
        IsShowing = true;
        // Stopping any running tween first keeps an earlier hide from completing during this show
        // and destroying the effect.
        iTween.Stop(gameObject);
        var hashtable = new Hashtable();
        hashtable["from"] = 0f;
        hashtable["to"] = 1f;
        hashtable["time"] = 0.2f;
        hashtable["onupdate"] = (System.Action<float>)((t) =>
        {
            sprite.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, t);
        });
        hashtable["easetype"] = iTween.EaseType.easeOutCubic;

        // Hide starts only after the scale-in ends, so the marker is visible for about 0.2 s + 0.3
        // s + duration. With a duration of 1 that is roughly 1.5 s.
        hashtable["oncomplete"] = (System.Action)(() =>
        {
            Hide(duration, 0.3f);
        });

        // Resets scale, color and offset so a replayed effect does not start from the state a
        // previous fade left behind.
        sprite.transform.localScale = Vector3.zero;
        sprite.color = Color.white;
        sprite.offset = Vector2.zero;
        sprite.Commit();
        sprite.renderer.enabled = true;

        iTween.ValueTo(gameObject, hashtable);
    }

    /// <summary>
    /// エフェクトを見えなくする
    /// </summary>
    void Hide(float duration, float delay)
    {
        var hashtable = new Hashtable();
        hashtable["from"] = 1f;
        hashtable["to"] = 0f;
        hashtable["time"] = duration;
        hashtable["delay"] = delay;
        hashtable["onupdate"] = (System.Action<float>)((t) =>
        {
            // t falls from 1 to 0, so the scale grows from 1 to 2 while alpha fades to 0. At t =
            // 0.5 the sprite is 1.5 times its size at half alpha.
            sprite.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 2, 1f - t);
            sprite.color = new Color(1f, 1f, 1f, t);
            sprite.Commit();
        });
        hashtable["easetype"] = iTween.EaseType.easeInBack;

        hashtable["oncomplete"] = (System.Action)(() =>
        {
            sprite.renderer.enabled = false;
            IsShowing = false;
            depth = 0;
            Singleton<EffectManager>.I.DestroyEffect(this);
        });
        iTween.ValueTo(gameObject, hashtable);
    }

    /// <summary>
    /// エフェクトのパーティクルを更新する
    /// </summary>
    public override void RefreshParticles()
    {
    }


    public override void SetRateRatio(float ratio)
    {
    }

    public override void Play()
    {
    }
}
