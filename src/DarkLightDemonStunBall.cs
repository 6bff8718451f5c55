/*
 * Runs the stun ball attack with the same timing as DarkLightDemonEnergyBall. It turns toward
 * Target for 0.5 seconds, raises Attack, launches from the left hand 1 second later, hits after a
 * 0.2 second flight and ends the turn 2 seconds after Attack was raised. At impact each character
 * Friends returns inside the STUN_BALL_RANGE sphere takes magic and dark damage and receives a
 * stun operation in the same call. DarkLightDemonStunBallOperation sets Target first, and an unset
 * target ends the turn at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DarkLightDemonStunBall : State<CharacterBase>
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
        // When Target tests false, for example null, the state skips the attack and ends the turn.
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
        //串行
        UnityUtils.InvokeAfterSeconds(this, rotate_time, () =>
        {
            // Runs only after the 0.5 second rotation delay, so the owner faces the target before
            // the attack animation.
            Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Attack"), true);
            UnityUtils.InvokeAfterSeconds(this, 1f, () =>
            {
                // Hand and target positions are fixed at launch, while the explosion and range
                // check use the target's position at impact.
                Vector3 p1 = Owner.LeftHand.position;
                Vector3 p2 = target.CacheTrans.position;
                var curve = new BezierCurve(new List<Vector3>() { p1, p2 }.ToArray());
                var wave = Owner.Effect.ActivateEffect(Owner.Effect.Parameter.DarkLightDemon_Shockwave, Vector3.zero);
                wave.CacheTrans.position = p1;
                var effect = Owner.Effect.ActivateEffect(Owner.Effect.Parameter.DarkLightDemon_StunBall, Vector3.zero);
                effect.CacheTrans.position = p1;
                effect.CacheTrans.localRotation = Quaternion.LookRotation(p1 - p2);
                Owner.Sound.PlayStunBall();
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
                            // The radius comes from STUN_BALL_RANGE and is read at impact, centred
                            // on the target's position at that moment.
                            var AllRange = Owner.GetParameter(DarkLightDemon.ATTACK_NUMBERS.STUN_BALL_RANGE,1);
                            var friends = StageObjectUtils.StageObjectsIntersectsWith(new Sphere(target.CacheTrans.position, AllRange))
                                                          .OfType<CharacterBase>()
                                                          .Friends<CharacterBase>();
                            foreach(var v in friends)
                            {
                                var attack = new AttackInfo() { Attack = Owner.GetParameter(DarkLightDemon.ATTACK_NUMBERS.STUN_BALL, 0), Attributes = AttackAttributes.Magic };
                                var elem = new AttackInfo() {Attack = Owner.GetElementAttackPower(DarkLightDemon.ATTACK_NUMBERS.STUN_BALL), Attributes = AttackAttributes.Dark };

                                Owner.PlayAttrEffect(new AttackInfo[] { attack, elem }, v);

                                // The stun length in turns comes from STUN_TURN, and one stun
                                // operation is built per character and passed after the damage
                                // operation in the same ExecuteOperations call.
                                var stunOP = new ToBeStunStatusOperation()
                                {
                                    turn_count = Owner.GetParameter(DarkLightDemon.ATTACK_NUMBERS.STUN_TURN,2)
                                };

                                // Puts the target into its damage state without a counter and
                                // knocks it back at speed 3 for 0.8 seconds, with the dark element
                                // part as a sub attack.
                                var dmg = Owner.CreateDamageOperation(
                                    v,
                                    attack,
                                    DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE | DAMAGE_FLAGS.DISABLE_COUNTER,
                                    knockBackSpeed: 3f, 
                                    knockBackDuration: 0.8f,
                                    sub_attack_info: new[] { elem });
                                v.Operator.ExecuteOperations(dmg,stunOP);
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

    /// <summary>
    /// Leaves the owner's rigidbody stopped and frozen and ends the dolly camera that OnAttack
    /// started.
    /// </summary>
    public override void OnExit()
    {
        Owner.StopRigidbody();
        Owner.FreezeRigidbody();
        Owner.CameraController.StopDolly();
    }
}
