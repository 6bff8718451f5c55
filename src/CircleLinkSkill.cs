/*
 * Sets up a link skill that hits every active opponent inside a sphere around its character, plays
 * an effect there and removes that effect once it has finished. SetParameter must run first: it
 * finds this skill's entry by id, registers its effect under the key name plus size, and leaves
 * Param null when the id is missing, which makes Execute do nothing.
 */
using UnityEngine;
using System.Linq;
using System.Xml.Serialization;


public class CircleLinkSkill : LinkSkillBase
{
    CircleLinkSkillParameter Param;

    // ***** Initialize *****

    public override void SetParameter(int id)
    {
        base.SetParameter(id);

        CircleLinkSkillListParameter circle_link_skill_list = AssetMap.GetAsset<CircleLinkSkillListParameter>("parameter");
        // Takes the first entry whose Id matches. With no match, Parameter and Param stay null and
        // the skill stays inert.
        Parameter = circle_link_skill_list.LinkSkillList.Where(x => x.Id == id).FirstOrDefault();
        if (Parameter == null)
            return;

        Param = Parameter as CircleLinkSkillParameter;

        // The pool key is EffectNameKey joined with EffectSize. CreateEffect in Execute must build
        // the same string.
        Singleton<EffectManager>.I.RegisterEffect(
            AssetMap.GetAsset<GameObject>(Param.EffectNameKey), Param.EffectNameKey + Param.EffectSize, 1);

        SetEffectParameter(Param.EffectNameKey, Param.EffectSize);
    }

    public override void Execute()
    {
        if (Param == null)
            return;

        //Damage Sphere
        Sphere sphere = default(Sphere);
        sphere.center = Character.CacheTrans.position;
        sphere.radius = Param.Radius;

        //Effect
        EffectBase effect = Singleton<EffectManager>.I.CreateEffect(Param.EffectNameKey + Param.EffectSize);
        effect.transform.position = sphere.center;
        effect.gameObject.SetActive(true);

        //Effect End time
        float time = effect.GetMaxDuration();

        // The effect is destroyed after its longest duration, which is read just above. The damage
        // below does not wait for it.
        AIUtil.InvokeAfterSeconds(Character, () =>
        {
            Singleton<EffectManager>.I.DestroyEffect(effect);
        }, time);

        //Obj
        var targets = StageObjectUtils.Alive(UnityUtils.Existing(StageObjectUtils.StageObjectsIntersectsWith(sphere))).ToArray();

        //Opponents that are active
        var opponents
            = StageObjectUtils.Opponents(targets, this.Owner)
                .Where(stageObj => stageObj.gameObject.activeInHierarchy)
                .ToArray();

        //Damage
        foreach (StageObjectBase opponent in opponents)
        {
            // Each opponent is pushed straight outward from the effect's centre.
            Damage(opponent, (opponent.CacheTrans.position - effect.transform.position).normalized);
        }

        Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_LinkCircle);

        base.Execute();
    }
}
