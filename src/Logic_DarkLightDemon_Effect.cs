/*
 * Lists the dark-light demon's own effects for the character effect base and, after the base Init,
 * decides whether the idle effect starts out shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class Logic_DarkLightDemon_Effect : Logic_Character_Effect
{
    private DarkLightDemon _owner;

    protected override IEnumerable<string> UniqueEffects
    {
        get
        {
            // Each read yields the same nine effect names from Parameter, in this order.
            yield return Parameter.DarkLightDemon_Idle;
            yield return Parameter.DarkLightDemon_Shockwave;
            yield return Parameter.DarkLightDemon_EnergyBall;
            yield return Parameter.DarkLightDemon_StunBall;
            yield return Parameter.DarkLightDemon_Explode;
            yield return Parameter.DarkLightDemon_Rod;
            yield return Parameter.DarkLightDemon_RodWave;
            yield return Parameter.DarkLightDemon_LightningShot;
            yield return Parameter.DarkLightDemon_LightningIdle;
        }
    }

    public override void Init(CharacterParameter parameter)
    {
        base.Init(parameter);

        _owner = (DarkLightDemon)Owner;
        // Idle shows only when the demon isn't exhausted and its lightning state is None, so an
        // exhausted demon starts with idle off.
        _owner.SetIdleEffect(!_owner.IsExhausted && _owner.LightningState == DarkLightDemon.LightningType.None);
    }

    private void OnDisable()
    {
    }

    /// <summary>
    /// Overrides DieEffect with an empty body and no base call.
    /// </summary>
    protected override void DieEffect()
    {
    }
}
