/*
 * Runs the lightning attack and defines the operations that switch the demon into its attack
 * states. On entry the lightning state draws a line between every pair of live LightningRod
 * gimmicks and sends a travelling effect along each one. At 0.25 seconds it sweeps a sphere along
 * every line to damage characters, and at 0.7 seconds it removes the rods and draws the lightning
 * area. It then marks the owner exhausted and ends the turn 3.75 seconds after entry. Each
 * operation copies its data onto the state component before changing state, so OnEnter sees it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DarkLightDemonLighting : State<CharacterBase>
{
    /// <summary>
    /// Holds one segment from point1 to point2, and the shot effect travels in that direction.
    /// </summary>
    private class LightningLine
    {
        public Vector3 point1;
        public Vector3 point2;

        public LightningLine(Vector3 p1,Vector3 p2)
        {
            point1 = p1;
            point2 = p2;
        }
    }

    public DarkLightDemon Owner
    {
        get { return (DarkLightDemon)base.Owner; }
    }

    #region 状态事件

    public override void OnEnter()
    {
        // Down marks the lightning sequence as running, which keeps DarkLightDemonWaitState from
        // forcing Idle.
        Owner.LightningState = DarkLightDemon.LightningType.Down;
        Owner.CacheAnimator.SetBool("LightningShoot", true);
        OnLightning();
    }


    private void OnLightning()
    {
        // Seeded from the owner, so the same seed gives the same line directions.
        System.Random r = new System.Random(Owner.GetRandomSeed());
        Owner.SetLightningEffect(false);
        Owner.Sound.PlayLightning();
        var effectStart = 0.7f;
        var shootRods = 0.25f;
        var lines = new List<LightningLine>();
        var rods = StageObjectUtils.Alive(StageObjectManager.I.Gimmicks.Where(g => g is LightningRod)).Cast<LightningRod>();
        // Every unordered pair of rods gives one line, so 4 rods give 3+2+1 = 6 lines, and with 0
        // or 1 rods the loop does not run and no damage is dealt.
        for (int i = 0; i < rods.Count() - 1; i++)
        {
            for (int c = i + 1; c < rods.Count(); c++)
            {
                int left;
                int right;
                // A coin flip picks which rod of the pair is the start, so the sequence of r
                // decides each line's direction.
                if(r.Next(0,2) == 0)
                {
                    left = i;
                    right = c;
                }
                else
                {
                    left = c;
                    right = i;
                }
                lines.Add(new LightningLine(rods.ElementAt(left).CacheTrans.position, rods.ElementAt(right).CacheTrans.position));
            }
        }
        var counter = 0;
        foreach (var v in lines)
        {
            var tempLine = v;
            var effect = Owner.Effect.ActivateEffect(Owner.Effect.Parameter.DarkLightDemon_LightningShot,Vector3.zero);
            effect.CacheTrans.position = tempLine.point1;
            // Each shot is delayed 0.05 seconds more than the last and flies for 0.5 seconds, so
            // with 6 lines the last one starts at 0.25 and ends at 0.75 seconds.
            iTween.ValueTo(gameObject, new Hashtable()
            {
                {"from" , 0.0f },
                {"to" , 1.0f},
                {"delay" , 0.05f * counter },
                {"time", 0.5f },
                {"easetype" , iTween.EaseType.linear },
                {"onupdate",new Action<float>((t) =>
                    {
                        effect.CacheTrans.position = Vector3.Lerp(tempLine.point1,tempLine.point2,t);
                    })
                },
                {"oncomplete" , new Action(()=>
                    {
                        Singleton<EffectManager>.I.DestroyEffect(effect);
                    }) }
            });
            counter++;
        }

        // At 0.7 seconds StageOut is called on each rod with the owner, then the owner draws the
        // lightning area.
        UnityUtils.InvokeAfterSeconds(this, effectStart, () =>
        {
            foreach (var v in rods)
            {
                v.StageOut(Owner);
            }
            Owner.DrawLightningArea();
        });
        
        // Damage is resolved at 0.25 seconds, whatever point each shot effect has reached.
        UnityUtils.InvokeAfterSeconds(this, shootRods, () =>
        {
            var gimmicks = new List<StageObjectBase>();
            foreach (var v in lines)
            {
                // The sweep radius is half the value GetParameter gives for 8 and 1, and the same
                // value sizes the gizmo spheres below.
                var width = Owner.GetParameter(8, 1) / 2;
                var hits = StageObjectUtils.CastToStageObjects(new Sphere(v.point1, width), Vector3.Normalize(v.point2 - v.point1),
                                                       Vector3.Distance(v.point2, v.point1));
                foreach (var h in hits)
                {
                    // Hits from all lines go into one list without a repeat check, so a character
                    // crossed by two lines appears twice.
                    if (h.transform.gameObject.GetComponent<StageObjectBase>() != null)
                        gimmicks.Add(h.transform.gameObject.GetComponent<StageObjectBase>());
                }
            }
            var friends = gimmicks.OfType<CharacterBase>().Friends<CharacterBase>();
            foreach (var v in friends)
            {
                var attack = new AttackInfo() { Attack = Owner.GetParameter(3, 0), Attributes = AttackAttributes.Magic };
                var elem = new AttackInfo() { Attack = Owner.GetElementAttackPower(3), Attributes = AttackAttributes.Dark };

                Owner.PlayAttrEffect(new AttackInfo[] { attack, elem }, v);
                var dmg =
                    Owner.CreateDamageOperation(
                        v,
                        attack,
                        DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE | DAMAGE_FLAGS.DISABLE_COUNTER,
                        knockBackDuration: 0f, knockBackSpeed: 0f,
                        sub_attack_info: new[] { elem });
                v.Operator.ExecuteOperations(dmg);
            }
            UnityUtils.InvokeAfterSeconds(this, 1.5f, () =>
            {
                Owner.CacheAnimator.SetBool(Animator.StringToHash("LightningShoot"), false);
                UnityUtils.InvokeAfterSeconds(this, 2, () =>
                {
                    // Exhaustion is set before Finish, so the owner is already exhausted when it
                    // enters WAIT.
                    Owner.SetExhaust(true);
                    Finish();
                });
            });
        });
    }

    #region 场景画线Gizmos,用于测试

    /// <summary>
    /// Draws each rod pair's line with Gizmos, with wire spheres of the sweep radius at both ends,
    /// and here lines always run from the lower index to the higher.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        var lines = new List<LightningLine>();
        var rods = StageObjectUtils.Alive(StageObjectManager.I.Gimmicks.Where(g => g is LightningRod)).Cast<LightningRod>();
        for(int i = 0;i < rods.Count() - 1;i++)
        {
            for(int c = i + 1;c < rods.Count();c++)
            {
                lines.Add(new LightningLine(rods.ElementAt(i).CacheTrans.position, rods.ElementAt(c).CacheTrans.position));
            }
        }
        foreach (var v in lines)
        {
            Gizmos.DrawWireSphere(v.point1,Owner.GetParameter(8,1)/2);
            Gizmos.DrawLine(v.point1, v.point2);
            Gizmos.DrawWireSphere(v.point2, Owner.GetParameter(8, 1) / 2);
        }
    }

    #endregion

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

public class DarkLightDemonEnergyBallOperation : Operation
{
    public CharacterBase Target;

    public override void Execute(Operator opr)
    {
        var o = ((CharacterOperator)opr).Owner;
        // The state component must be on the character, and Target is set before the state change
        // so OnEnter reads it.
        var state = o.ComponentCache.GetComponent<DarkLightDemonEnergyBall>();
        state.Target = Target;
        o.State.Change(Logic_Character_State.STATE.DARK_LIGHT_DEMON_ENERGY_BALL);
    }
}

public class DarkLightDemonStunBallOperation : Operation
{
    public CharacterBase Target;

    public override void Execute(Operator opr)
    {
        var o = ((CharacterOperator)opr).Owner;
        var state = o.ComponentCache.GetComponent<DarkLightDemonStunBall>();
        state.Target = Target;
        o.State.Change(Logic_Character_State.STATE.DARK_LIGHT_DEMON_STUN_BALL);
    }

}


public class DarkLightDemonScatterOperation : Operation
{
    public int RandomSeed;
    public Vector3[] ScatterPositions;

    public override void Execute(Operator opr)
    {
        var o = ((CharacterOperator)opr).Owner;
        // Seed and positions are copied before the change, and ScatterPositions is passed as the
        // same array reference.
        var state = o.ComponentCache.GetComponent<DarkLightDemonScatter>();
        state.RandomSeed = RandomSeed;
        state.TargetPos = ScatterPositions;
        o.State.Change(Logic_Character_State.STATE.DARK_LIGHT_DEMON_SCATTER);
    }
}

public class DarkLightDemonLightningOperation : Operation
{
    public override void Execute(Operator opr)
    {
        var o = ((CharacterOperator)opr).Owner;
        o.State.Change(Logic_Character_State.STATE.DARK_LIGHT_DEMON_LIGHTNING);
    }
}

public class DarkLightDemonExhaustOperation : Operation
{
    public override void Execute(Operator opr)
    {
        var o = ((CharacterOperator)opr).Owner;
        o.State.Change(Logic_Character_State.STATE.DARK_LIGHT_DEMON_EXHAUSTED);
    }
}
