/*
 * Manages the plant's visual effects. It lists its extra effect keys for the base class, keeps
 * persistent sessions for the idle, mouth-idle and eating text effects, and exposes one-shot
 * effects for withering, eating and spitting up. Update starts or ends the idle sessions each
 * frame depending on whether the status says the plant has withered.
 */
using System.Collections.Generic;
using UnityEngine;

public class Logic_Plant_Effect : Logic_Character_Effect
{
	public Plant Owner
	{
		get { return (Plant)base.Owner; }
	}
    
    /// <summary>
    /// Extra effect keys this subclass adds on top of the base class's set.
    /// </summary>
    protected override System.Collections.Generic.IEnumerable<string> UniqueEffects
    {
        get
        {
            yield return Parameter.Plant_Idle;
            yield return Parameter.Plant_MouthIdle;

            yield return Parameter.Plant_Wither;

            yield return Parameter.Plant_EatMoji;
            yield return Parameter.Plant_EatingMoji;
            yield return Parameter.Plant_SpitUpMoji;
        }
    }

    public EffectSession IdleEffect { get; private set; }
    public EffectSession MouthIdleEffect { get; private set; }

    public EffectSession EatingMojiEffect { get; private set; }

    public override void Init(CharacterParameter parameter)
    {
        base.Init(parameter);

        // Ice plants get their own idle effect key; every other type uses the default key, as
        // chosen in GetIdle.
        IdleEffect = new EffectSession(this, GetIdle(parameter.CharaType));
        MouthIdleEffect = new EffectSession(this, Parameter.Plant_MouthIdle);
        EatingMojiEffect = new EffectSession(this, Parameter.Plant_EatingMoji);
    }

    private string GetIdle(CHARA_TYPE char_type)
    {
        switch (char_type)
        {
            case CHARA_TYPE.ICE_PLANT: return Parameter.Plant_Idle_Ice;
            
            default: return Parameter.Plant_Idle;
        }
    }

    public YieldInstruction WitherEffect()
    {
        return ActivateEffectOneShot(Parameter.Plant_Wither);
    }

    public YieldInstruction EatMojiEffect()
    {
        return ActivateEffectOneShot(Parameter.Plant_EatMoji);
    }

    public YieldInstruction SpitUpMojiEffect()
    {
        return ActivateEffectOneShot(Parameter.Plant_SpitUpMoji);
    }

    private void Update()
    {
        // Skips frames until the owner and its status exist, since the withered check reads the
        // status.
        if (Owner == null || Owner.Status == null)
        {
            return;
        }

        if (Owner.Status.IsWithered)
        {
            IdleEffect.End();
            MouthIdleEffect.End();
        }
        else
        {
            // Begin is called every frame while the plant is alive. The Chaser target is attached
            // only when MouthIdleEffect.Begin returns true, so the mouth effect follows the head
            // bone.
            IdleEffect.Begin();

            if (MouthIdleEffect.Begin())
            {
                MouthIdleEffect.EffectInstance.GetComponent<Chaser>().Target = Owner.Head;
            }
        }
    }

    public override HitEffectOperation CreateHitEffectParameter()
    {
        // A hit by the plant shows the same eat text effect that the vine attack plays.
        return new HitEffectOperation(){ Attacker = Owner, EffectPath = Parameter.Plant_EatMoji };
    }
}
