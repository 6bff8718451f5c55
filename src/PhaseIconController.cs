/*
 * Drives the phase indicator sprites. Play shows one frame of the icon's default animation, chosen
 * by a PHASE_TYPE value. ShowClearedEffect fades in a "cleared" overlay and then hands off to
 * HideClearedEffect, which cross-fades the overlay out and the icon back in. ShowCurrentEffect
 * shrinks and fades in the blade sprite, and spawns the PhaseForward effect under the icon. Awake
 * preloads that effect and hides the overlay by giving it zero scale. The overlay stays invisible
 * until ShowClearedEffect restores its scale.
 */
using UnityEngine;

public class PhaseIconController : MonoBehaviour
{
    [SerializeField]
    private exSprite phaseCleared;

    [SerializeField]
    private exSpriteAnimation phaseIcon;

    [SerializeField]
    private exSprite clearBlade;

    private EffectBase clearEffect;

    /// <summary>
    /// The numeric values are used directly as frame indices in Play. Their order must therefore
    /// match the frames of the icon's default animation.
    /// </summary>
    public enum PHASE_TYPE
    {
        NOTCLEAR = 0,
        CLEAR    = 1,
        BOSS     = 2,
        BONUS    = 3,
    }

    private void Awake()
    {
        Singleton<EffectManager>.I.LoadEffect(Singleton<EffectManager>.I.EffectParam.PhaseForward);

        phaseCleared.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// ボスかクリアの差し替え用映像
    /// </summary>
    public void Play(PHASE_TYPE phase)
    {
        // Hiding the blade here clears anything left visible by an earlier ShowCurrentEffect.
        clearBlade.renderer.enabled = false;

        phaseIcon.SetFrame(phaseIcon.defaultAnimation.name, (int)phase);
        phaseIcon.Resume();
    }

    /// <summary>
    /// フェーズクリアの知らせ
    /// </summary>
    public void ShowClearedEffect()
    {
        clearBlade.renderer.enabled = false;

        // The overlay is placed one unit along negative z from the icon, so the two sprites do not
        // share a depth.
        phaseCleared.transform.position = phaseIcon.transform.position + Vector3.back;

        // The scale is restored from the zero set in Awake. The colour starts fully transparent,
        // so the fade begins from nothing.
        phaseCleared.transform.localScale = Vector3.one;
        phaseCleared.color = Color.clear;
        phaseCleared.Commit();

        iTween.ValueTo(phaseCleared.gameObject, iTween.Hash
        (
            "from", 0,
            "to", 1,
            "time", 0.5f,
            "easetype", iTween.EaseType.easeInQuart,
            "onupdate", new System.Action<float>((value) =>
            {
                phaseCleared.color = new Color(1, 1, 1, value);
                phaseCleared.Commit();
            }),
            "oncomplete", new System.Action(() =>
            {
                HideClearedEffect();
            })
        ));

    }
    
    /// <summary>
    /// フェーズクリアの知らせ隠匿
    /// </summary>
    private void HideClearedEffect()
    {
        // Frame 1 is the CLEAR entry of PHASE_TYPE. Once the overlay has faded in, the icon
        // switches to its cleared frame.
        phaseIcon.SetFrame(phaseIcon.defaultAnimation.name, 1);
        phaseIcon.Resume();

        phaseIcon.GetComponent<exSprite>().color = Color.clear;
        phaseIcon.GetComponent<exSprite>().Commit();

        // One tween cross-fades both sprites. The value runs from 1 to 0, so the icon's alpha (1 -
        // value) goes from 0 to 1 while the overlay's alpha goes from 1 to 0. For example, at
        // value 0.25 the icon is at 0.75 and the overlay at 0.25.
        iTween.ValueTo(phaseCleared.gameObject, iTween.Hash
        (
            "from", 1,
            "to", 0,
            "time", 0.5f,
            "easetype", iTween.EaseType.easeOutQuart,
            "onupdate", new System.Action<float>((value) =>
            {
                phaseIcon.GetComponent<exSprite>().color = new Color(1, 1, 1, 1 - value);
                phaseIcon.GetComponent<exSprite>().Commit();

                phaseCleared.color = new Color(1, 1, 1, value);
                phaseCleared.Commit();
            }),
            "oncomplete", new System.Action(() =>
            {
                // Zero scale hides the overlay again, returning it to the state Awake set up.
                phaseCleared.transform.localScale = Vector3.zero;
            })
        ));
    }

    /// <summary>
    /// エフェクト再生
    /// </summary>
    public void ShowCurrentEffect()
    {
        // A new effect is created on each call and parented to the icon so it follows the icon. It
        // is only played later, from the blade tween's update.
        var effect = Singleton<EffectManager>.I.CreateEffect(Singleton<EffectManager>.I.EffectParam.PhaseForward).gameObject;
        
        effect.transform.parent = phaseIcon.transform;
		effect.transform.localPosition = Vector3.back * 10f;

        float initSize = 4f;
        clearBlade.transform.localScale = Vector3.one * initSize;
        clearBlade.color = new Color(1,1,1,0);
        clearBlade.Commit();

        clearBlade.renderer.enabled = true;

        // After a 0.5 s delay the blade scales from 4 to 1 over 0.3 s. Its alpha is (4 - x) / 3,
        // which gives 0 at x = 4, 0.5 at x = 2.5 and 1 at x = 1.
        iTween.ValueTo(clearBlade.gameObject, iTween.Hash
        (
            "from", clearBlade.transform.localScale,
            "to", Vector3.one,
            "time", 0.3f,
            "delay", 0.5f,
            "easetype", iTween.EaseType.easeOutQuart,
            "onupdate", new System.Action<Vector3>((value) =>
            {
                clearBlade.transform.localScale = value;
                clearBlade.color = new Color(1,1,1,(initSize - value.x) / (initSize - 1));                
                clearBlade.Commit();

                // Since x runs from 4 down to 1, x > 0.9 holds on every update. The IsPlaying
                // check is what keeps Play from restarting an effect that is still running.
                if(value.x > 0.9f && !effect.GetComponent<EffectBase>().IsPlaying())
                {
                    effect.GetComponent<EffectBase>().Play();
                }

            }
        )));

        // The sound is scheduled 0.4 s after the call, shortly before the blade tween starts at
        // 0.5 s.
        UnityUtils.InvokeAfterSeconds(this, 0.4f, () =>
        {      
            Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Battle_PhaseAdvance);
        });
    }
}
