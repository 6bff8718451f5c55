/*
 * A progress dialog whose static setters reach the single instance to update the completed count,
 * the target count and the fractional progress. The instance is held in sInstance, with a
 * GUIManager lookup as a fallback. OnUpdateSub redraws the dialog on every tick. Each tick it sets
 * the gauge width from SeparatelyProgress, scrolls the gauge texture, reveals up to five slime
 * sprites at count-percentage thresholds (each with a one-time tween) and shows the fractional
 * progress as a percentage. When the completed count equals the target, the dialog closes and the
 * one-shot CloseAction runs.
 */
using UnityEngine;
using System;

public class Progress : EX2D_GUIController
{
    protected override void OnLoadedData()
    {
        this.InitializeGaugeBar();
        // Enables the OnUpdateSub ticks that drive the gauge. It is set before the base call.
        EnableUpdateSub = true;

        base.OnLoadedData();

    }

    protected override void PlayOpenAnimation(string animationName)
    {
        base.PlayOpenAnimation(animationName);
        this.transform.localPosition = Vector3.zero;
    }

    protected override void PlayCloseAnimation(string animationName)
    {
        base.PlayCloseAnimation(animationName);
        // Runs the close transition on this object in addition to the base close animation.
        EX2D_GUITransition.ExecAnimation(gameObject, animationName);
    }

    /// <summary>
    /// Set in Awake. The static setters look the menu up only while this is still null.
    /// </summary>
    public static Progress sInstance;

    public float SeparatelyProgress;
    public exSprite GaugeBar;
    public exSpriteBorder Background;
    public GameObject Slime1;
    public GameObject Slime2;
    public GameObject Slime3;
    public GameObject Slime4;
    public GameObject Slime5;
    public float Speed = 1.0f;

    public void Awake()
    {
        InitializeGaugeBar();

        sInstance = this;
    }

    [SerializeField]
    private TextMesh m_PercentText;
    public static System.Action CloseAction;
    public int Complated;
    public int TargetTotalCount;

    private void InitializeGaugeBar()
    {
        if (GaugeBar != null)
        {
            GaugeBar.scale = new Vector2(0, 1);
            GaugeBar.Commit();
        }
    }

    bool isSlime1Springed;
    bool isSlime2Springed;
    bool isSlime3Springed;
    bool isSlime4Springed;
    bool isSlime5Springed;
    protected override void OnUpdateSub()
    {
        base.OnUpdateSub();

        // Called on every tick, so the download dialog stays disabled while this dialog is
        // updating.
        Singleton<GUIManager>.I.EnableDownloadDialog(false);

        // All slimes are hidden on each tick and re-shown below. Their visibility therefore
        // follows the current percentage.
        Slime1.renderer.enabled = false;
        Slime2.renderer.enabled = false;
        Slime3.renderer.enabled = false;
        Slime4.renderer.enabled = false;
        Slime5.renderer.enabled = false;

        var scale = GaugeBar.scale.x;
        scale = SeparatelyProgress;
        // The gauge width is the fractional progress clamped to 0..1, so a value of 1.3 draws as a
        // full gauge.
        scale = Mathf.Clamp01(scale);

        GaugeBar.scale = new Vector2(scale, 1);

        Vector2 offset = GaugeBar.renderer.material.mainTextureOffset;
        // Shifting the texture offset by 0.1 per tick scrolls the gauge texture. The speed depends
        // on the tick rate, not on elapsed time.
        offset.x = offset.x - 0.1f;
        GaugeBar.renderer.material.mainTextureOffset = offset;

        Vector2 tex = GaugeBar.renderer.material.mainTextureScale;
        // The tiling scales with the gauge width so the pattern keeps its size: width 0.5 gives
        // 7.5 repeats, a full gauge gives 15.
        tex.x = scale / 1.0f * 15;
        GaugeBar.renderer.material.mainTextureScale = tex;

        GaugeBar.Commit();

        // This percentage counts items and is truncated. For example, 7 of 20 gives 35, which does
        // not pass the "> 35" check for the second slime, while 8 of 20 gives 40 and does.
        var visualPercent = (int)(((float)Complated / (float)TargetTotalCount) * 100.0f);

        // The thresholds are: first slime at 0 or above, then above 35, 55, 75 and 90. Each flag
        // makes its iTweenEvent play only once, and no code in this class resets the flags.
        if (visualPercent >= 0)
        {
            Slime1.renderer.enabled = true;
            if (!isSlime1Springed)
            {
                isSlime1Springed = true;
                Slime1.GetComponent<iTweenEvent>().Play();
            }
        }
        if (visualPercent > 35)
        {
            Slime2.renderer.enabled = true;
            if (!isSlime2Springed)
            {
                isSlime2Springed = true;
                Slime2.GetComponent<iTweenEvent>().Play();
            }
        }
        if (visualPercent > 55)
        {
            Slime3.renderer.enabled = true;
            if (!isSlime3Springed)
            {
                isSlime3Springed = true;
                Slime3.GetComponent<iTweenEvent>().Play();
            }
        }
        if (visualPercent > 75)
        {
            Slime4.renderer.enabled = true;
            if (!isSlime4Springed)
            {
                isSlime4Springed = true;
                Slime4.GetComponent<iTweenEvent>().Play();
            }
        }
        if (visualPercent > 90)
        {
            Slime5.renderer.enabled = true;
            if (!isSlime5Springed)
            {
                isSlime5Springed = true;
                Slime5.GetComponent<iTweenEvent>().Play();
            }
        }

        // The label reuses the variable but shows the fractional progress, not the count. The text
        // and the slimes can therefore show different stages; for example, a scale of 0.423 shows
        // as 42%.
        visualPercent = Mathf.Clamp((int)(scale * 100), 0, 100);
        m_PercentText.text = visualPercent.ToString() + "%";

        // Closing needs an exact match between the two counts. CloseAction is cleared after one
        // call, so later ticks do not run it again.
        if (TargetTotalCount == Complated)
        {
            Close("None");

            if (CloseAction != null)
            {
                CloseAction();
                CloseAction = null;
            }
        }
    }

    [SerializeField]
    private TextMesh m_CompletedText;
    public static void SetComplated(int complated)
    {
        if (sInstance == null)
        {
            sInstance = GUIManager.GetMenu<Progress>(false);
        }

        sInstance.m_SetComplated(complated);
    }

    public void m_SetComplated(int complated)
    {
        // While the dialog is inactive, the stored count is reset first. Reopening therefore
        // starts from zero, and the first update plays the click sound and the punch.
        if (!gameObject.activeSelf) Complated = 0;

        // The click sound plays only when the count rises; the punch tween plays on any change.
        if (Complated < complated)
        {
            Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.Click);
        }

        m_CompletedText.text = complated.ToString();

        if (Complated != complated)
        {
            m_CompletedText.transform.GetComponent<PunchScaleTween>().Play();
        }

        Complated = complated;
    }

    [SerializeField]
    private TextMesh m_TargetTotalCountText;
    public static void SetTargetTotalCount(int count)
    {
        if (sInstance == null)
        {
            sInstance = GUIManager.GetMenu<Progress>(false);
        }

        sInstance.m_SetTargetTotalCount(count);
    }

    public void m_SetTargetTotalCount(int count)
    {
        if (!gameObject.activeSelf) TargetTotalCount = 0;

        TargetTotalCount = count;

        m_TargetTotalCountText.text = "/" + TargetTotalCount;
        // Resets the displayed count to 0 without touching Complated.
        m_CompletedText.text = "0";
    }

    public static void SetProgress(float separatelyProgress)
    {
        if (sInstance == null)
        {
            sInstance = GUIManager.GetMenu<Progress>(false);
        }

        sInstance.m_SetProgress(separatelyProgress);
    }

    private void m_SetProgress(float separatelyProgress)
    {
        // While inactive, the gauge is shrunk to empty so it does not show the previous width when
        // the dialog reopens.
        if (!gameObject.activeSelf)
        {
            GaugeBar.scale = new Vector2(0, 1);
            GaugeBar.Commit();
        }

        SeparatelyProgress = separatelyProgress;
    }
}
