/*
 * Dryard variant that exposes its effect logic as Logic_MiniDryard_Effect and attaches
 * MiniDryardAI, reusing an existing component.
 */
using UnityEngine;

public class MiniDryard : Dryard
{
    public new Logic_MiniDryard_Effect Effect
    {
        get
        {
            return (Logic_MiniDryard_Effect)base.Effect;
        }
    }
    public override ICharacterAI AddAI() {
        var ai = GetComponent<MiniDryardAI>();
        if (ai != null) {
            return ai;
        }
        return gameObject.AddComponent<MiniDryardAI>();
    }
}
