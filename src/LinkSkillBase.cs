/*
 * The shared core of link skills, added to a player at run time. Attach resolves the class of the
 * player's link skill by name. It adds that class as a component only if the class derives from
 * this one and its resource is loaded. Subclasses extend SetParameter to load their own entry and
 * override Execute to act. Damage turns Parameter into one link attack plus one sub-attack per
 * listed attribute and applies them to a character or a stage gimmick.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// リンクスキルの基本クラス
/// </summary>
public class LinkSkillBase : MonoBehaviour
{
    /// <summary>
    /// 使用したプレイヤー
    /// </summary>
    public CharacterBase Owner;
    /// <summary>
    /// 攻撃を受けたキャラクター
    /// </summary>
    public CharacterBase Character;
    /// <summary>
    /// リンクスキルのパラメータ
    /// </summary>
    public LinkSkillParameter Parameter;
    /// <summary>
    /// 実行するクラスの名前
    /// </summary>
    public string className;
    /// <summary>
    /// 追加パラメータ
    /// </summary>
    public Dictionary<string, float> AddParameter;

    public AssetMap AssetMap
    {
        get { return m_assetMap; }
        set { m_assetMap = value; }
    }

    private AssetMap m_assetMap;

    public virtual void Execute()
    {

    }

    /// <summary>
    /// Adds the link skill of the player's equipment (its skill of type Link, by class name) with
    /// the parameters of its loaded asset; a player without one gets none.
    /// </summary>
    public static LinkSkillBase Attach(Player player)
    {
        var skill = player.Parameter.Skills.FirstOrDefault(s => s.GetSkillType() == SkillType.Link);
        var type = skill == null ? null : TypeHelper.GetType(skill.classname, false);
        ResourceHolder asset;
        if (type == null || !type.IsSubclassOf(typeof(LinkSkillBase)) || !Singleton<BattleManager>.I.LoadedResources.TryGetValue(skill.path ?? "", out asset))
        {
            return null;
        }
        var link = (LinkSkillBase)player.gameObject.AddComponent(type);
        link.className = skill.classname;
        // This must be set before SetParameter below, whose overrides read their assets from it.
        link.AssetMap = asset.Resource as AssetMap;
        link.SetParameter(skill.id);
        return link;
    }

    public virtual void SetParameter(int id)
    {
        var addParam = AssetMap.GetAsset<AddLinkSkillParameter>("addParameter");

        // GetValue returns null for an unknown id, so AddParameter stays null and IsNoComboDamage
        // gives false.
        if (addParam != null && addParam.skillTable.GetValue(id) != null)
        {
            // Keeps a reference to the asset's own dictionary, not a copy.
            AddParameter = addParam.skillTable.GetValue(id).GetTable();
        }
    }

    protected List<AttackInfo> CreateSubAttackInfoList()
    {
        var list = new List<AttackInfo>();
        // Adds one sub-attack per attribute, each with the full Power, and an empty list adds
        // none.
        foreach (var att in Parameter.Attribute)
        {
            var atkInfo = new AttackInfo();
            atkInfo.Attack = Parameter.Power;
            atkInfo.Attributes = att;
            atkInfo.NoComboDamage = IsNoComboDamage();
            list.Add(atkInfo);
        }
        return list;
    }

    protected void SetEffectParameter(string path, float size)
    {
        var effect = Singleton<EffectManager>.I.CreateEffect(path + size);
        var util = effect.gameObject.GetComponent<SkillEffectUtil>();
        var components = effect.gameObject.GetComponentsInChildren<ParticleSystem>(true);

        // The SkillEffectUtil marker makes the scaling happen once per effect object. With size 2,
        // a start size of 0.5 becomes 1.0 the first time and is left alone when the object comes
        // back from the pool.
        if (util == null)
        {
            foreach (var component in components)
            {
                component.startSize *= size;
            }
            util = effect.gameObject.AddComponent<SkillEffectUtil>();
            util.AppliedEffectSize = size;
        }

        // Returned to the effect manager right away, since this call only prepares the object.
        Singleton<EffectManager>.I.DestroyEffect(effect);
    }

    /// <summary>
    /// ダメージを与える
    /// </summary>
    /// <param name="target">ターゲット</param>
    /// <param name="direction">ダメージを与える方向</param>
    public void Damage(StageObjectBase target, Vector3 direction)
    {
        var list = CreateSubAttackInfoList();

        var atkInfo = new AttackInfo();
        atkInfo.Attack = Parameter.Power;
        atkInfo.Direction = direction;
        atkInfo.Attributes = AttackAttributes.Link;
        atkInfo.NoComboDamage = IsNoComboDamage();
        atkInfo.flag = ATTACK_INFO_FLAGS.IGNORE_INVINCIBLE_ATTACK;

        // Targets that are neither characters nor gimmicks take no damage.
        if (target is CharacterBase)
        {
            var character = (CharacterBase)target;
            var damage = Owner.CreateDamageOperation(target, atkInfo, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE,
                Parameter.KnockBackSpeed, Parameter.KnockBackDuration, list.ToArray());
            character.Operator.ExecuteOperations(damage);
        }
        else if (target is StageGimmickBase)
        {
            var gimmick = (StageGimmickBase)target;
            // Convert.ToInt32 rounds to the nearest integer and sends halves to even, so 2.5 gives
            // 2 and 3.5 gives 4.
            var hitInfo = gimmick.DamageWithAttack(Owner, System.Convert.ToInt32(atkInfo.Attack), true);
            var damage = gimmick.CreateaDamageOperation(Owner, hitInfo);
            gimmick.Operator.ExecuteOperations(damage);
        }
    }

    private bool IsNoComboDamage()
    {
        bool noComboDamage = false;
        // Only a value of exactly 1 sets noComboDamage; the float is cut to an int first, so 1.5
        // also counts.
        if (AddParameter != null && AddParameter.Keys.Contains("NoComboDamage") && (int)AddParameter["NoComboDamage"] == 1)
        {
            noComboDamage = true;
        }
        return noComboDamage;
    }
}
