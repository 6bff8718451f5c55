/*
 * A core gimmick that sits 1.5 units in front of its DarkLightDemon owner every frame and passes
 * all damage on to that owner. Damage cannot destroy it, it shows no HP ring or damage numbers,
 * and when killed it is removed from the stage object manager.
 */
using UnityEngine;

public class DemonCore : StageGimmickBase, IRestorationHandler
{
    public void OnRestored()
    {
        this.collider.enabled = true;
        base.OnRestored();
    }

    // プロパティ
    public DarkLightDemon Owner { get { return (DarkLightDemon)base.Owner; } }

    // 親クラスとの関連性
    public override BattleCharacterStats GetStats()
    {
        var stats = Owner.GetStats();
        // Uses the owner's stats with Defense scaled by the CORE_DAMAGE_RATE percent, e.g. defense
        // 200 at rate 50 gives 100.
        stats.Defense = stats.Defense * (Owner.GetParameter(DarkLightDemon.ATTACK_NUMBERS.CORE_DAMAGE_RATE) / 100.0f);
        return stats;
    }

    protected override bool ShowHPRing
    {
        get { return false; }
    }

    protected override bool ShowDamageNumber
    {
        get { return false; }
    }

    protected override bool CanKnockBack
    {
        get { return false; }
    }

    protected override bool IsDestroyable
    {
        get { return false; }
    }

    public override long DamageByDirectDamage(CharacterBase attacker, long damage)
    {
        //解除、被り無しをセットしてからDirectDamageに渡す。
        //ダメージは親に。
        DAMAGE_FLAGS flags = DAMAGE_FLAGS.NO_RANDOM
                            | DAMAGE_FLAGS.DISABLE_REVENGE
                            | DAMAGE_FLAGS.DISABLE_COUNTER;

        Owner.Status.DirectDamage(damage, flags, null);
        // Returns 0 and leaves the core's own HP untouched, so damage never kills the core.
        return 0;
    }

    private void Update()
    {
        //自分の位置更新
        this.transform.position = Owner.CacheTrans.position + Owner.CacheTrans.forward * 1.5f;
    }

    public override void Kill(CharacterBase attacker)
    {
        base.Kill(attacker);
        StageObjectManager.I.RemoveStageObject(this);
    }
}
