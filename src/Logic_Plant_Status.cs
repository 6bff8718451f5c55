/*
 * Plant status: tracks the eaten target and the withered flag, handles death, and saves and loads
 * the eaten target. Dump writes the target's id under eating_id, and Restore reads it back before
 * the base restore. OnRestored then reapplies HP and replays death without drops or spit-up when
 * HP is 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Logic_Plant_Status : Logic_Monster_Status, IRestorable, IRestorationHandler
{
    /// <summary>
    /// 所有者の取得.
    /// </summary>
	public Plant Owner
	{
		get { return (Plant)base.Owner; }
	}
    
    /// <summary>
    /// <para>エサにしているターゲット</para>
    /// </summary>
    public CharacterBase EatingTarget
    { get; set; }

    public bool IsWithered { get; private set; }

    protected override bool AutoDropItems { get { return false; } }
    protected override bool DisableColliderIfCharacterDead { get { return false; } }

    protected override void Die(bool die_by_savedata = false)
    {
        // The base always receives false, whatever the argument is.
        base.Die(false);

        Owner.SpeedCounter.Immobile = true;

        Owner.FanArea.FadeOut(false);

        // A live death drops items, spits up any held target, and withers only after the spit-up
        // coroutine finishes. A death replayed from save data withers at once.
        if (!die_by_savedata)
        {
            DropItems(false);
            YieldInstruction y = null;
            if (Owner.Status.EatingTarget)
            {
                y = Owner.SpitUpTarget();
            }

            UnityUtils.InvokeAfterCoroutine(this, y, () => Wither());
        }
        else
        {
            Wither();
        }
    }

    protected void Wither()
    {
        IsWithered = true;
        Owner.Animation.Wither();
        // Withering also attaches a Reflector component to the plant.
        Owner.gameObject.AddComponent<Reflector>();
    }

	public void Restore(List<RestorationStruct> dict)
	{
        var eating_id = dict.Find(c => c.key == "eating_id");

        if (eating_id != null)
        {
            // The saved id is looked up among stage objects. If it is found, the object is hidden
            // the same way the vine attack leaves it: 0.001 scale and its collider disabled.
            var st = StageObjectManager.I.GetStageObject((int)eating_id.obj);

            if (st != null)
            {
                st.CacheTrans.localScale = Vector3.one * 0.001f;
                st.CacheCollider.enabled = false;

                EatingTarget = (CharacterBase)st;

                Owner.Animation.BeginEating();
            }
        }

		base.Restore(dict);
	}
	
	public System.Collections.IDictionary Dump()
	{
		var dump = base.Dump();

        if (EatingTarget != null)
        {
            dump.Add("eating_id", EatingTarget.Id);
        }

        return dump;
	}
	
	public void OnRestored()
	{ 
        ApplyHP();

        // A restored plant at zero HP replays its death with die_by_savedata true.
        if (HP == 0)
            Die(true);
	}
}
