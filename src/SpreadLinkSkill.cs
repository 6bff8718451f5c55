/*
 * A link skill that fires rounds of spinning energy bullets outward from Character. SetParameter
 * finds its entry by id and fills pools of forty bullet effects and forty damage effects. Execute
 * starts the Shoot coroutine, which in each round spawns a bullet per angle, waits Gap, and then
 * sends the bullet along a straight line for MoveTime. SpreadBullet handles hits, and each bullet
 * returns to the pool when it hits something or when its flight ends.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 前方に展開するリンクスキル
/// </summary>
public class SpreadLinkSkill : LinkSkillBase
{
    public SpreadLinkSkillParameter Param;

    public override void SetParameter(int id)
    {
        base.SetParameter(id);

        var assetList = AssetMap.GetAsset<SpreadLinkSkillListParameter>("parameter");

        Parameter = assetList.LinkSkillList.Where(x => x.Id == id).FirstOrDefault();

        if (Parameter == null)
        {
            return;
        }

        Param = Parameter as SpreadLinkSkillParameter;

        // エフェクトの二重読み込みが発生しないように登録しておく
        Singleton<EffectManager>.I.RegisterEffect(
            AssetMap.GetAsset<GameObject>(Param.EffectNameKey), Param.EffectNameKey + Param.EffectSize, 40);
        // Bullet effects and damage effects get separate pools, each keyed by name plus size.
        Singleton<EffectManager>.I.RegisterEffect(
            AssetMap.GetAsset<GameObject>(Param.DamageEffectNameKey), Param.DamageEffectNameKey + Param.DamageEffectSize, 40);

        // エフェクトの初期設定(発生させすぎるとメモリが増えるのでそこそこに留める)
        for (int i = 0; i < 40; ++i)
        {
            // Both effect kinds are prepared in the same loop, forty times each.
            SetEffectParameter(Param.EffectNameKey, Param.EffectSize);
            SetEffectParameter(Param.DamageEffectNameKey, Param.DamageEffectSize);
        }
    }

    public override void Execute()
    {
        if (Param == null)
        {
            return;
        }

        // The coroutine is started by name, so renaming Shoot breaks this call.
        StartCoroutine("Shoot");

        Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_LinkSpread);
        base.Execute();
    }

    IEnumerator Shoot()
    {
        // Fires Count times the number of angles, one bullet after another: Count 3 with two
        // angles and a Gap of 0.2 gives six bullets over 1.2 seconds.
        for( int count = 0 ; count < Param.Count ; ++count )
        {
            foreach (var dir in Param.Direction)
            {
                // 移動する方向決定
                var direction = Quaternion.Euler(0f, dir, 0f) * Character.CacheTrans.forward;

                // エネルギ弾生成
                var effect = Singleton<EffectManager>.I.CreateEffect(Param.EffectNameKey + Param.EffectSize);
                // Placed at Character's position plus the offset, then moved to the StageObject
                // layer.
                effect.transform.position = Character.CacheTrans.position + Param.EffectPosition;
                effect.gameObject.layer = Layers.GetLayer("StageObject");
                effect.gameObject.SetActive(true);

                var bullet = effect.gameObject.GetComponent<SpreadBullet>();
                if( bullet == null )
                {
                    bullet = effect.gameObject.AddComponent<SpreadBullet>();
                }
                // Owner is set to Character, so the bullets skip objects that share its player
                // type.
                bullet.Owner = Character;
                bullet.LinkSkill = this;
                bullet.Prepare();

                yield return new WaitForSeconds( Param.Gap );
                // 待機中に命中してプールへ戻った弾は射出しない
                if( !effect.gameObject.activeSelf )
                {
                    continue;
                }
                // 射出
                ShootBullet(effect.gameObject, effect.transform.position, effect.transform.position + direction * Param.EndPoint);
            }
        }
    }

    /// <summary>
    /// 射出したエネルギ弾
    /// </summary>
    public void ShootBullet(GameObject obj, Vector3 startPoint, Vector3 endPoint)
    {
        var curve = new LinearCurve(new Vector3[]
        {
            startPoint, //初期位置
            endPoint //ターゲット位置
        }, -1);

        // 回転軸
        var axis = Random.onUnitSphere;

        // 移動時間
        float time = Param.MoveTime;

        // Tweens t from 0 to 1 over MoveTime. Each update moves the bullet along the line and
        // turns it 1080 t degrees about a random axis, three full turns in all.
        iTween.ValueTo(obj, new Hashtable
        {
            { "from", 0f },
            { "to", 1f },
            { "time", time },
            {
                "onupdate", new System.Action<float>((t) =>
                {
                    // The object may be gone before the tween ends.
                    if(obj)
                    {
                        obj.transform.position = curve.Evaluate(t);
                        // 回転
                        obj.transform.rotation = Quaternion.AngleAxis(1080f * t, axis);
                    }
                })
            },
            {
                "oncomplete", new System.Action(
                    ()=>
                    {
                        // At the end of the flight the bullet goes back to the pool.
                        if (obj != null)
                        {
                            var effect = obj.GetComponent<EffectBase>();
                            if (effect != null)
                            {
                                Singleton<EffectManager>.I.DestroyEffect(effect);
                            }
                        }
                    })
            }
        });
    }
}
