/*
 * A link skill that changes status. SetParameter finds its entry by id and prepares a single
 * effect. Execute applies the skill to Owner and, when IsExecOther is set, to Character as well,
 * showing the effect on each and removing it after its longest duration. The status change itself
 * runs only if IsCure or IsEnhancement is set.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// ステータス変化を行うリンクスキル。
/// </summary>
public class StatusLinkSkill : LinkSkillBase
{
    StatusLinkSkillParameter Param;

    public override void SetParameter(int id)
    {
        base.SetParameter(id);

        var assetList = AssetMap.GetAsset<StatusLinkSkillListParameter>("parameter");

        Parameter = assetList.LinkSkillList.Where(x => x.Id == id).FirstOrDefault();

        if (Parameter == null)
        {
            return;
        }

        Param = Parameter as StatusLinkSkillParameter;

        Singleton<EffectManager>.I.RegisterEffect(AssetMap.GetAsset<GameObject>(Param.EffectNameKey), Param.EffectNameKey + Param.EffectSize, 1);

        // エフェクトの初期設定
        SetEffectParameter(Param.EffectNameKey, Param.EffectSize);
    }

    public override void Execute()
    {
        if (Param == null)
        {
            return;
        }

        ChangeStatus(Owner);

        if (Param.IsExecOther)
        {
            ChangeStatus(Character);
        }

        Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_LinkStatus);

        base.Execute();
    }

    private void ChangeStatus(CharacterBase chara)
    {
        var effect = Singleton<EffectManager>.I.CreateEffect(Param.EffectNameKey + Param.EffectSize);
        effect.transform.position = chara.CacheTrans.position;
        effect.gameObject.SetActive(true);
        float life = effect.GetMaxDuration();
        // The removal timer runs on the affected character.
        AIUtil.InvokeAfterSeconds(chara, () =>
        {
            Singleton<EffectManager>.I.DestroyEffect(effect);
        }, life);

        // ステータス実行処理
        if (Param.IsCure || Param.IsEnhancement)
        {
            StatusChangeUtil.Execute(chara, Param, Param.IsCure, Param.IsEnhancement);
        }
    }
}
