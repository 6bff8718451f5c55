/*
 * A destructible stage block whose solid wall is a separate object spawned from the wall prefab at
 * Init and linked back through BlockCollider. The block's own collider stays off except while a
 * link skill runs. SetParameter has to follow Init because it also sizes the wall's collider, and
 * killing or destroying the block destroys that wall object too.
 */
using System;
using UnityEngine;

public class Block : StageGimmick
{
    [SerializeField]
    GameObject wall;
    GameObject wallCollider;

    // プロパティ
    public BlockParameter Parameter { get { return base.Parameter as BlockParameter; } }

    // 親クラスとの関連性

    public void OnRestored()
    {
        base.OnRestored();
    }

    protected override bool ShowHPRing
    {
        get { return false; }
    }

    protected override bool CanKnockBack
    {
        get { return false; }
    }

    protected override bool IsDestroyable
    {
        get { return true; }
    }

    protected override bool ShowDamageNumber
    { 
        get { return true; }
    }

    public override int LinkSkillResist
    {
        get { return this.Parameter.BraveSkillResist; }
    }

    public override BattleCharacterStats GetStats()
    {
        var stats = base.GetStats();
        // Only Defense is replaced by the block's parameter; every other stat keeps the base
        // value.
        stats.Defense = this.Parameter.Defense;
        return stats;
    }

    public override long SetDamage(long damage, AttackInfoFlag attackFlag)
    {
        // Only a flag exactly equal to IS_SKILL is reduced: damage 200 with SlingSkillResist 25
        // gives 200 * 75 / 100 = 150.
        if (attackFlag == AttackInfoFlag.IS_SKILL)
        {
            damage = Convert.ToInt64(damage * (100 - this.Parameter.SlingSkillResist) / 100f);
            return damage;
        }
        else
        {
            return damage;
        }
    }

    public override void OnStageGimmickCollisionEnter(CharacterBase attacker, CharacterCollisionInfo info)
    {
    }

    public override void Init(CharacterBase owner, GIMMICK_TYPE type, GimmickResource resource)
    {
        base.Init(owner, type, resource);
        // The wall is not parented to the block, so Kill and OnDestroy have to destroy it
        // explicitly.
        this.wallCollider = (GameObject)Instantiate(this.wall);
        this.wallCollider.transform.position = this.transform.position;
        this.wallCollider.GetComponent<BlockCollider>().Owner = this;
        this.CacheCollider.enabled = false;
    }

    public override void SetParameter() 
    {
        this.MaxHP = this.Parameter.HP;
        this.HP = this.Parameter.HP;
        this.CacheCollider.radius = this.Parameter.ColliderRadius;
        // wallCollider exists only after Init, so this method must be called after it.
        this.wallCollider.GetComponent<SphereCollider>().radius = this.Parameter.ColliderRadius;
    }

    private void Awake()
    {

    }

    public override void ExecLinkSkill()
    {
        // The block's own collider is enabled only between ExecLinkSkill and EndLinkSkill.
        this.CacheCollider.enabled = true;
    }


    public override void EndLinkSkill()
    {
        this.CacheCollider.enabled = false;
    }

    public override void Kill(CharacterBase attacker)
    {
        base.Kill(attacker);

        Destroy(wallCollider);
    }

    public override void OnDestroy()
    {
        Destroy(wallCollider);
    }
}
