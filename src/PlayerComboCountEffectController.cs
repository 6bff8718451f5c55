/*
 * Shows a looped combo effect on the player's right hand while the combo count is at least 1.
 * Update turns the effect on or off each frame. Disabling or destroying the component ends it.
 */
using UnityEngine;

/// <summary>
/// プレイヤーのコンボ数が増えた時、
/// プレイヤーの周りにコンボ数エフェクトが表示するクラス。
/// </summary>
public class PlayerComboCountEffectController : MonoBehaviour
{
    private Player _owner;
    private ComboCounter _comboCounter;

    private void Awake()
    {
        _owner = this.GetComponent<Player>(true);
        _comboCounter = _owner.GetComponent<ComboCounter>(true);

        // Starts the effect once to set its layer, then ends it, so it begins hidden.
        var effect = _owner.EffectPlayer.GetLoopedEffect("HAND_COMBO_EFFECT");

        effect.Begin();
        effect.EffectInstance.gameObject.SetLayer(LayerMaskDef.Player);
        effect.End();
    }

    protected void Update()
    {
        if (_owner.HasInitialized)
        {
            var effect = _owner.EffectPlayer.GetLoopedEffect("HAND_COMBO_EFFECT");

            // Shown only while the player is active in the hierarchy and alive, with a combo of at
            // least 1. Otherwise the effect is ended every frame.
            if (_owner.gameObject.activeInHierarchy && !_owner.IsDead && _comboCounter.ComboCount >= 1)
            {
                effect.Begin();
                effect.EffectInstance.gameObject.SetLayer(LayerMaskDef.Player);
                var chaser = effect.EffectInstance.GetComponent<Chaser>(true);
                // The effect follows the right hand.
                chaser.ChangeTarget(_owner.RightHand);
            }
            else
            {
                effect.End();
            }
        }
    }

    protected void OnDisable()
    {
        HideEffect();
    }

    protected void OnDestroy()
    {
        HideEffect();
    }

    private void HideEffect()
    {
        // Each reference is checked in turn, so teardown can run even when the owner or its effect
        // player is already gone.
        if (_owner == null)
        {
            return;
        }

        if (_owner.EffectPlayer == null)
        {
            return;
        }

        var effect = _owner.EffectPlayer.GetLoopedEffect("HAND_COMBO_EFFECT");
        if (effect != null)
        {
            effect.End();
        }
    }
}
