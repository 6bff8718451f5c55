/*
 * Handles the cockatrice's visual effects. It lists its five unique effects, shows a damage effect
 * raised half the body radius above its position, and keeps one reusable session for the petrify
 * wait effect. That session is created in Init and is started only when a jaw exists, bound to the
 * jaw. It ends when the execute state ends it or when the component is disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Logic_Cockatrice_Effect : Logic_Character_Effect
{
    EffectSession petrifyWaitEffect;
    
    public Cockatrice Owner { get { return (Cockatrice)base.Owner; } }
    
    protected override IEnumerable<string> UniqueEffects
    {
        get
        {
            yield return Parameter.Cockatrice_Damage;
            yield return Parameter.Cockatrice_Die;
            
            yield return Parameter.Cockatrice_PetrifyPrepare;
            yield return Parameter.Cockatrice_PetrifyWait;
            yield return Parameter.Cockatrice_PetrifyExecute;
        }
    }
    
    void OnDisable()
    {
        // The null check covers a disable that happens before Init has created the session.
        if (petrifyWaitEffect != null)
        {
            petrifyWaitEffect.End();
        }
    }
    
    
    public override void Init(CharacterParameter parameter)
    {
        base.Init(parameter);
        
        petrifyWaitEffect = new EffectSession(this, Parameter.Cockatrice_PetrifyWait);
    }
    
    
    public override void OnCharacterDamage(CharacterBase target, int damage)
    {
        // With a radius of 2, the effect appears 1 unit above the position.
        var p = Owner.CacheTrans.position + Vector3.up * Owner.Radius * 0.5f;
        ActivateEffect(Parameter.Cockatrice_Damage, p);
    }
    
    
    public void BeginPetrifyWait()
    {
        if (null != Owner.Jaw)
        {
            petrifyWaitEffect.Begin();
            
            var chaser = petrifyWaitEffect.EffectInstance.GetComponent<Chaser>();
            if (null != chaser)
            {
                chaser.ChangeTarget(Owner.Jaw);
            }
        }
    }
    
    public void EndPetrifyWait()
    {
        if (petrifyWaitEffect != null)
        {
            petrifyWaitEffect.End();
        }
    }
}
