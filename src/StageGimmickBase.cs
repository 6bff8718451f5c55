/*
 * Common base for stage gimmicks: HP with change events, model attachment, damage intake, killing,
 * and saving and restoring position and ownership. GimmickCreator instantiates a prefab and calls
 * Init, which sets the owner, attaches the resource's model, optionally adds an HP ring and
 * re-resolves material shaders. Damage turns an attacker's attack power into damage through
 * DamageUtils, then DamageByDirectDamage subtracts it, kills at zero HP and shows a damage number.
 * Subclasses tune behaviour through the ShowHPRing, ShowDamageNumber, CanKnockBack and
 * IsDestroyable flags and by overriding Init, Kill and the damage methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

[RestorableClass]
public abstract class StageGimmickBase : StageObjectBase, ILived, IRestorable, IRestorationHandler
{
    public event EventHandler MaxHPChanged;
    public event EventHandler HPChanged;

    /// <summary>
    /// Fields marked RestoreField carry HP and gimmick type through restoration; position and ids
    /// go through Dump and Restore instead.
    /// </summary>
    [RestoreField("max_hp")]
    protected int m_MaxHP = 1;
    [RestoreField("hp")]
    protected int m_HP = 1;
    [RestoreField("gimmick_type")]
    protected GIMMICK_TYPE m_GimmickType = GIMMICK_TYPE.MAX_NUM;

    public void Restore(List<RestorationStruct> dict)
    {
        // Each key is optional; Restore reads the same keys Dump writes, so the two must change
        // together.
        RestorationStruct kvp = dict.Find(x => x.key == "position");
        if (kvp != null)
        {
            var pos = (float[])kvp.obj;
            this.transform.position = new Vector3(pos[0], pos[1], pos[2]);
        }
        kvp = dict.Find(x => x.key == "owner_id");
        if (kvp != null)
        {
            // Finds the owner by id among the stage's characters; no match, as with a dumped id of
            // -1, leaves Owner null.
            this.Owner = StageObjectManager.I.Characters.Where(x => x.Id==(int)kvp.obj).FirstOrDefault();
        }
        
        kvp = dict.Find(x => x.key == "own_id");
        if (kvp != null)
        {
            this.Id = (int)kvp.obj;
        }
    }
    

    public IDictionary Dump()
    {
        var owner_id = -1;
        if (this.Owner != null)
        {
            owner_id = this.Owner.Id;
        }
        var t = this.transform;
        var vals = new Hashtable();
        // Position is stored as a three-float array, which Restore reads back by index.
        vals.Add("position" , new float[] { t.position.x, t.position.y, t.position.z} );

        vals.Add("owner_id", owner_id);
        vals.Add("own_id", this.Id);

        return vals;
    }
    public void OnRestored()
    {

    }


    public virtual void OnDestroy()
    {

    }

    public CharacterBase Owner { get; private set; }

    // ギミックタイプ
    public GIMMICK_TYPE GimmickType 
    {
        get { return m_GimmickType; }
        set { m_GimmickType = value; }
    }

    protected GimmickResource resource { get; private set; }

    protected virtual string modelParentPath { get { return string.Empty; } }
    protected Transform modelParent
    {
        get
        {
            if (string.IsNullOrEmpty(this.modelParentPath)) { return this.transform; }
            // A non-empty path selects a named child; Bubble uses this to hang its model under
            // "Transform".
            return this.transform.FindChild(this.modelParentPath);
        }
    }
    protected GameObject Model { get; private set; }

    // 現在のマックスHPゲッター
    public int MaxHP
    {
        get { return m_MaxHP; }
        set 
        {
            m_MaxHP = value;
            // Every assignment raises MaxHPChanged, even when the value is unchanged.
            OnMaxHPChanged(EventArgs.Empty);
        }
    }

    // 現在のHPゲッター
    public int HP
    {
        get { return m_HP; }
        set
        {
            m_HP = value;
            // Every assignment raises HPChanged, so a lethal hit raises it twice: once for the
            // negative value and once for the reset to 0.
            OnHPChanged(EventArgs.Empty);
        }
    }

    public Rigidbody CacheRigidbody { get; private set; }

    private EffectUIHelper damagenumber_helper;
    private EffectUIHelper DamageNumberHelper
    {
        get
        {
            // The helper component is added on the first damage number and reused afterwards.
            if (damagenumber_helper == null)
            {
                damagenumber_helper = gameObject.AddComponent<EffectUIHelper>();
                damagenumber_helper.Initialize(this);
            }
            return damagenumber_helper;
        }
    }

    // HPリングを表示するか
    protected virtual bool ShowHPRing
    {
        get { return false; }
    }

    // ダメージ表示されるか
    protected virtual bool ShowDamageNumber
    {
        get { return true; }
    }

    // ノックバック可能か
    protected virtual bool CanKnockBack
    {
        get { return false; }
    }

    // 壊れるか
    protected virtual bool IsDestroyable
    {
        get { return true; }
    }

    // 初期化
    public virtual void Init(CharacterBase owner, GIMMICK_TYPE type, GimmickResource resource = null)
    {
        this.Owner = owner;
        this.CacheRigidbody = this.rigidbody;
        this.resource = resource;

        GameObject model = null;
        if (resource != null) { model = resource.GetModel(); }
        // 見た目を変えられるならはめる
        if (model != null)
        {
            // The model is reparented under modelParent and kept as Model for subclasses.
            model.transform.parent = this.modelParent;
            model.transform.ClearLocal();
            this.Model = model;
        }
        // HPリング表示
        if (this.ShowHPRing)
        {
            var ring = HPRing.Create(this.transform, new Vector3(0, 0.1f, 0), 2.0f, Color.red);
            // The ring reads m_MaxHP at Init time, so a subclass needs MaxHP set before base Init
            // for the ring to match.
            ring.SetHP(this.m_MaxHP);
            ring.Sync(this);
        }

        // Includes inactive children; null material arrays or entries are logged and skipped, and
        // every other shared material gets the shader found under its own shader name.
        Renderer[] renderers = this.gameObject.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Count(); i++)
        {
            if (renderers[i].sharedMaterials == null) { Debug.LogError("[" + this.gameObject.name + "] renderer (" + renderers[i].gameObject.name + ") doesn't have material??"); continue; }
            for (int j = 0; j < renderers[i].sharedMaterials.Count(); j++)
            {
                Material m = renderers[i].sharedMaterials[j];

                if (m == null) { Debug.LogError("[" + this.gameObject.name + "] renderer (" + renderers[i].gameObject.name + ") 's sharedMaterials has null material??"); continue; }
                m.shader = Shader.Find(m.shader.name);
            }
        }

        this.InitOperator(true);
    }

    public virtual void OnStageGimmickCollisionEnter(CharacterBase attacker, CharacterCollisionInfo info)
    {

    }

    // ダメージを食らう
    public override long Damage(CharacterBase attacker, int attackNumber)
    {
        // An attackNumber outside AttackPowers yields attack power 0; Mathf.Round rounds halves to
        // even, so 12.5 becomes 12.
        float attackrate = attacker.GetStats().AttackPowers.ElementAtOrDefault(attackNumber);
        int attack = (int)Mathf.Round(attackrate);

        return this.DamageWithAttack(attacker, attack);
    }

    public long DamageWithAttack(CharacterBase attacker, int attack, bool dry_run)
    {
        // A dry run returns the computed damage without calling DamageByDirectDamage.
        if (dry_run)
        {
            return DamageUtils.CalculateDamage(attacker, this, attack, null).Damage;
        }

        return DamageWithAttack(attacker, attack);
    }

    // ダメージを食らう
    public override long DamageWithAttack(CharacterBase attacker, int attack)
    {
        long damage = DamageUtils.CalculateDamage(attacker, this, attack, null).Damage;

        // Goes through the virtual DamageByDirectDamage so subclasses such as DemonCore can
        // redirect it; the computed damage is returned either way.
        this.DamageByDirectDamage(attacker, damage);

        return damage;   
    }

    public virtual long DamageByDirectDamage(CharacterBase attacker, long damage)
    {
        // Damage is capped at DamageUtils.MAX_DAMAGE before the int cast. E.g. HP 5 hit for 8
        // drops to -3, is clamped to 0, the collider is disabled and Kill runs.
        damage = Math.Min(damage, DamageUtils.MAX_DAMAGE);

        HP = HP - (int)damage;
        if (this.HP <= 0)
        {
            HP = 0;
            this.CacheCollider.enabled = false;
            this.Kill(attacker);
        }

        // ダメージ表示
        if (this.ShowDamageNumber)
        {
            var number = Singleton<EffectManager>.I.CreateEffect(Singleton<EffectManager>.I.EffectParam.Common_DamageNumbers) as DamageNumbers;
            number.Play(this.DamageNumberHelper, (int)damage, 0.8f, DamageNumbers.ColorTypes.DAMAGE);
        }

        return damage;
    }

    public GimmickDamageOperation CreateaDamageOperation(CharacterBase _attacker, long _damage)
    {
        return new GimmickDamageOperation
        {
            attacker = _attacker,
            damage = _damage,
        };
    }

    // 殺す
    public virtual void Kill(CharacterBase attacker)
    {
        // The base kill only removes the object from the stage; subclasses add effects or
        // destruction.
        StageObjectUtils.Remove(this);
    }

    // Eventハンドラ系
    protected virtual void OnMaxHPChanged(EventArgs e)
    {
        if (MaxHPChanged != null)
        {
            MaxHPChanged(this, e);
        }
    }
    protected virtual void OnHPChanged(EventArgs e)
    {
        if (HPChanged != null)
        {
            HPChanged(this, e);
        }
    }
}
