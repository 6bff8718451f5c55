/*
 * Runs the scatter attack. After a 0.9 second wind-up and 0.2 seconds more, it shoots one rod from
 * the owner's left hand to each position in TargetPos, damages characters on the rod's path and
 * within a radius of where it lands, and places a pointer gimmick at each landing spot. At 2.6
 * seconds after entry it turns on the lightning effect, clears LightningPre and ends the turn.
 * DarkLightDemonScatterOperation sets TargetPos before the state change, and LightningState
 * becomes Lightning on entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class DarkLightDemonScatter : State<CharacterBase>
{
    public int RandomSeed;
    /// <summary>
    /// Each position gets one rod, one pointer and one set of damage checks, and an empty array
    /// fires nothing but the turn still ends.
    /// </summary>
    public Vector3[] TargetPos;

    private System.Random m_random;

    public DarkLightDemon Owner
    {
        get { return (DarkLightDemon)base.Owner; }
    }

    #region 状态事件

    public override void OnEnter()
    {
        Owner.LightningState = DarkLightDemon.LightningType.Lightning;
        m_random = new System.Random(RandomSeed);
        Owner.CacheAnimator.SetBool(Animator.StringToHash("LightningPre"), true);

        var pre = 0.9f;
        var shootRods = 0.2f;

        // The sound plays at 0.9 seconds and the rods fire at 1.1, with the lightning effect and
        // turn end at 2.6 seconds after entry.
        UnityUtils.InvokeAfterSeconds(this, pre, () =>
        {
            Owner.Sound.PlayScatter();
            UnityUtils.InvokeAfterSeconds(this, shootRods, () =>
            {
                CreatePointer();
                UnityUtils.InvokeAfterSeconds(this, 1.5f, () =>
                {
                    Owner.SetLightningEffect(true);
                    Owner.CacheAnimator.SetBool(Animator.StringToHash("LightningPre"), false);
                    Finish();
                });
            });
        });
    }


    private void CreatePointer()
    {
        var targetPos = TargetPos;
        // Timed to the 0.25 second rod flight, so the sound plays as the rods land.
        UnityUtils.InvokeAfterSeconds(this,0.25f,()=>
        {
            Owner.Sound.PlayPiller();
        });
        foreach (var v in targetPos)
        {
            Vector3 target = v;
            var effect = Owner.Effect.ActivateEffect(Owner.Effect.Parameter.DarkLightDemon_Rod, Vector3.zero);
            effect.CacheTrans.localRotation = Quaternion.LookRotation(target - (Owner.LeftHand.position) );
            iTween.ValueTo(gameObject, new Hashtable()
            {
                {"from" ,0.0f },
                {"to" ,1.0f },
                {"time" ,0.25f },
                {"easetype" , iTween.EaseType.linear },
                {"onupdate" , new Action<float>((t) =>
                    {
                        // Lerps from the hand's current position on each update, so the rod's
                        // start follows the hand.
                        effect.transform.position = Vector3.Lerp(Owner.LeftHand.position, target, t);
                    }) },
                {"oncomplete" , new Action(() =>
                    {
                        Singleton<EffectManager>.I.DestroyEffect(effect);
                        Owner.Effect.ActivateEffect(Owner.Effect.Parameter.DarkLightDemon_RodWave, target);
                        var pointer = GimmickCreator.Create(GIMMICK_TYPE.DARK_LIGHT_DEMON_POINTER, target, Owner);
                        StageObjectManager.I.AddStageObject(pointer);
                        // Landing damage covers a sphere around the target point whose radius
                        // comes from PILLER_RANGE.
                        var AllRange = Owner.GetParameter(DarkLightDemon.ATTACK_NUMBERS.PILLER_RANGE, 3);
                        var friends = StageObjectUtils.StageObjectsIntersectsWith(new Sphere(target, AllRange)).OfType<CharacterBase>().Friends<CharacterBase>();
                        foreach (var p in friends)
                        {
                            DealDamage(p);
                        }
                    })
                }
            });
            // Halfway through the flight, at 0.125 seconds, a sphere of radius 0.5 is swept from
            // hand to target to hit characters on the path.
            UnityUtils.InvokeAfterSeconds(this, 0.25f / 2, () =>
            {
                var gimmicks = new List<StageObjectBase>();
                Vector3 p = Vector3.Normalize(target - Owner.LeftHand.position);
                float d = Vector3.Distance(target, Owner.LeftHand.position);
                var hits = StageObjectUtils.CastToStageObjects(new Sphere(Owner.LeftHand.position, 0.5f), p, d);
                foreach (var h in hits)
                {
                    // Repeats are skipped by game object, so one rod's sweep hits each object
                    // once, while a character also inside the landing sphere is hit by both
                    // checks.
                    if (h.transform.gameObject.GetComponent<StageObjectBase>() != null
                        && !gimmicks.Where(_temp => _temp.gameObject == h.transform.gameObject).Any())
                        gimmicks.Add(h.transform.gameObject.GetComponent<StageObjectBase>());
                }
                var friends = gimmicks.OfType<CharacterBase>().Friends<CharacterBase>();
                foreach (var u in friends)
                {
                    DealDamage(u);
                }
            });
        }
    }

    /// <summary>
    /// Used by both checks: a magic part from POINTER plus a dark element sub attack, with no
    /// knock-back.
    /// </summary>
    private void DealDamage(CharacterBase _target)
    {
        var attack = new AttackInfo() { Attack = Owner.GetParameter(DarkLightDemon.ATTACK_NUMBERS.POINTER, 0), Attributes = AttackAttributes.Magic };
        var elem = new AttackInfo() { Attack = Owner.GetElementAttackPower(DarkLightDemon.ATTACK_NUMBERS.POINTER), Attributes = AttackAttributes.Dark };

        Owner.PlayAttrEffect(new AttackInfo[] { attack, elem }, _target);
        var dmg =
            Owner.CreateDamageOperation(
                _target,
                attack,
                DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE | DAMAGE_FLAGS.DISABLE_COUNTER,
                knockBackSpeed: 0f, knockBackDuration: 0f,
                sub_attack_info: new[] { elem });
        _target.Operator.ExecuteOperations(dmg);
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
