/*
 * Runs the energy ball attack as a character state. With a target set, it frames owner and target
 * with the dolly camera, turns the owner toward the target over 0.5 seconds and raises the Attack
 * animator flag. One second later it flies a ball from the left hand to the target. Impact after
 * the 0.2 second flight damages the characters Friends returns inside a sphere around the target,
 * about 1.7 seconds after entry, and the turn ends at 2.5 seconds. Target must be assigned before
 * entry, as DarkLightDemonEnergyBallOperation does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DarkLightDemonEnergyBall : State<CharacterBase>
{
    public CharacterBase Target;

    public DarkLightDemon Owner
    {
        get { return (DarkLightDemon)base.Owner; }
    }

    #region 状态事件


    public override void OnEnter()
    {
        var t = Target;
        // When Target tests false, for example null, no attack happens and the turn ends at once.
        if (t)
        {
            OnAttack(t);
        }
        else
        {
            Finish();
        }
    }


    private void OnAttack(CharacterBase target)
    {
        var objs = new List<CharacterBase>();
        objs.Add(Owner);
        objs.Add(target);
        Owner.CameraController.SetTargets(objs);
        Owner.CameraController.StartDolly();
        
        var rotate_time = 0.5f;

        YieldInstruction rotate =
            Owner.RotateTo(Quaternion.LookRotation(target.CacheTrans.position - Owner.CacheTrans.position), rotate_time);

        // Waits the same 0.5 seconds as the rotation, so the attack animation starts once the
        // owner faces the target.
        UnityUtils.InvokeAfterSeconds(this, rotate_time, () =>
        {
            Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Attack"), true);
            UnityUtils.InvokeAfterSeconds(this, 1f, () =>
            {
                    // Start and end of the flight are fixed at launch, while the explosion and
                    // range check below use the target's position at impact.
                    Vector3 p1 = Owner.LeftHand.position;
                    Vector3 p2 = target.CacheTrans.position;
                    var curve = new BezierCurve(new List<Vector3>() { p1 ,p2}.ToArray());
                    var wave = Owner.Effect.ActivateEffect(Owner.Effect.Parameter.DarkLightDemon_Shockwave, Vector3.zero);
                    wave.CacheTrans.position = p1;
                    var effect = Owner.Effect.ActivateEffect(Owner.Effect.Parameter.DarkLightDemon_EnergyBall, Vector3.zero);
                    effect.CacheTrans.position = p1;
                    effect.CacheTrans.localRotation = Quaternion.LookRotation(p1 - p2);
                    Owner.Sound.PlayEnergyBall();
                    // Moves the ball along the curve as t goes linearly from 0 to 1 in 0.2
                    // seconds, and completion triggers the blast.
                    iTween.ValueTo(gameObject, new Hashtable()
                    {
                     { "from", 0.0f },
                     { "to",1.0f },
                     { "time" , 0.2f },
                     { "easetype" , iTween.EaseType.linear },
                     { "onupdate" ,new Action<float>((t)=>
                        {
                            effect.CacheTrans.position = curve.Evaluate(t);
                        }) },
                     { "oncomplete", new Action(() =>
                        {
                            effect.Stop();
                            Singleton<EffectManager>.I.DestroyEffect(effect);
                            Owner.Effect.ActivateEffect(Owner.Effect.Parameter.DarkLightDemon_Explode, target.CacheTrans.position);
                            Owner.Sound.PlayBlast();
                            var AllRange = Owner.GetParameter(DarkLightDemon.ATTACK_NUMBERS.ENERGY_BALL_RANGE,2);
                            var friends = StageObjectUtils.StageObjectsIntersectsWith(new Sphere(target.CacheTrans.position, AllRange))
                                                          .OfType<CharacterBase>()
                                                          .Friends<CharacterBase>();
                            foreach(var v in friends)
                            {
                                // The magic part comes from ENERGY_BALL and the dark part from the
                                // element attack power, and both drive the hit effect, the dark
                                // one as a sub attack.
                                var attack = new AttackInfo() { Attack = Owner.GetParameter(DarkLightDemon.ATTACK_NUMBERS.ENERGY_BALL, 0), Attributes = AttackAttributes.Magic };
                                var elem = new AttackInfo() {Attack = Owner.GetElementAttackPower(DarkLightDemon.ATTACK_NUMBERS.ENERGY_BALL), Attributes = AttackAttributes.Dark };

                                Owner.PlayAttrEffect(new AttackInfo[] { attack, elem }, v);

                                // Puts the target into its damage state without a counter and
                                // knocks it back at speed 3 for 0.8 seconds.
                                var dmg = Owner.CreateDamageOperation(
                                    v,
                                    attack,
                                    DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE | DAMAGE_FLAGS.DISABLE_COUNTER,
                                    knockBackSpeed: 3f, knockBackDuration: 0.8f,
                                    sub_attack_info: new[] { elem });
                                v.Operator.ExecuteOperations(dmg);
                            }
                        }) }
                    });
            });
            
            // Counted from when Attack is raised, not from impact, so impact falls 1.2 seconds
            // into these 2 seconds.
            UnityUtils.InvokeAfterSeconds(this, 2, () =>
            {
                Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Attack"), false);
                this.Finish();
            });
        });
    }

    private void Finish()
    {
        Owner.Operator.ExecuteOperations(new FinishTurnOperation());
        Owner.State.Change(Logic_Character_State.STATE.WAIT);
    }

    #endregion

    public override void OnExit()
    {
        Owner.StopRigidbody();
        Owner.FreezeRigidbody();
        Owner.CameraController.StopDolly();
    }

}
