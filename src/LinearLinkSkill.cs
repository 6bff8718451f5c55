/*
 * A link skill that strikes along straight lines from Character's position. SetParameter finds its
 * entry by id and prepares an effect pool of eight. Execute sphere-casts once per configured angle
 * and shows an effect along each line. After DamageWaitTime it damages each non-friendly stage
 * object the casts hit.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// 直線前方にダメージを与えるリンクスキル
/// </summary>
public class LinearLinkSkill : LinkSkillBase
{
    public LinearLinkSkillParameter Param;

    public override void SetParameter(int id)
    {
        base.SetParameter(id);

        var assetList = AssetMap.GetAsset<LinearLinkSkillListParameter>("parameter");

        // The first entry with this id wins, and with no entry Param stays null so Execute returns
        // at once.
        Parameter = assetList.LinkSkillList.Where(x => x.Id == id).FirstOrDefault();

        if (Parameter == null)
        {
            return;
        }

        Param = Parameter as LinearLinkSkillParameter;

        // The pool key joins the name and the size, so the same effect at another size gets its
        // own pool.
        Singleton<EffectManager>.I.RegisterEffect(
            AssetMap.GetAsset<GameObject>(Param.EffectNameKey), Param.EffectNameKey + Param.EffectSize, 8);

        // エフェクトの初期設定(発生させすぎるとメモリが増えるのでそこそこに留める)
        for (int i = 0; i < 8; ++i)
        {
            SetEffectParameter(Param.EffectNameKey, Param.EffectSize);
        }
    }

    public override void Execute()
    {
        if (Param == null)
        {
            return;
        }

        // 検索レイヤー
        var layer = 1 << Layers.GetLayer("StageObject");
        var hitContainer = new List<RaycastHit>();
        // 指定方向分のレイキャスト
        foreach (var angle in Param.Direction)
        {
            // Angles turn about the vertical axis from Character's forward: 0 is straight ahead
            // and 90 is to the right.
            var direction = Quaternion.Euler(0f, angle, 0f) * Character.CacheTrans.forward;

            var hits = Physics.SphereCastAll(Character.CacheTrans.position, Param.Radius, direction, Mathf.Infinity, layer);

            hitContainer.AddRange(hits);

            // エフェクトを出す
            var effect = Singleton<EffectManager>.I.CreateEffect(Param.EffectNameKey + Param.EffectSize);
            effect.transform.position = Character.CacheTrans.position + Param.EffectPosition;
            effect.gameObject.SetActive(true);
            effect.CacheTrans.forward = direction;
            var life = effect.GetMaxDuration();
            AIUtil.InvokeAfterSeconds(Character, () =>
            {
                Singleton<EffectManager>.I.DestroyEffect(effect);
            }, life);
        }

        var targets = new List<StageObjectBase>();

        // Duplicates are kept, so an object hit by two casts is damaged twice.
        foreach (var hit in hitContainer)
        {
            var character = hit.transform.GetComponent<CharacterBase>();
            if (character != null && character.PlayerType == PLAYER_TYPE.FRIEND)
            {
                continue;
            }

            var obj = hit.transform.GetComponent<StageObjectBase>();
            if (obj != null)
            {
                targets.Add(obj);
            }
        }

        AIUtil.InvokeAfterSeconds(Character, () =>
        {
            foreach (var target in targets)
            {
                // Directions are computed when the delay ends, from the positions at that moment.
                Damage(target, (target.CacheTrans.position - Character.CacheTrans.position).normalized);
            }
        }, Param.DamageWaitTime);

        Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_LinkLinear);
        base.Execute();
    }
}
