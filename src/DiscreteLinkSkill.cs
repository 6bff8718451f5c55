/*
 * Fires Param.Count projectile effects one after another, Param.Gap seconds apart, from
 * EffectStartPosition to random points. Each projectile tumbles along a straight line for MoveTime
 * seconds and then does a sphere hit at the spot where it lands. Both the projectile effect and
 * the impact effect are registered up front with 20 pooled instances each. Execute triggers the
 * skill's base step as soon as the volley starts, not when it ends.
 */
using System;
using UnityEngine;

using System.Xml.Serialization;
using System.Collections;
using System.Linq;


public class DiscreteLinkSkill : LinkSkillBase
{
    DiscreteLinkSkillParameter Param;

    public override void SetParameter(int id)
    {
        base.SetParameter(id);


        DiscreteLinkSkillListParameter discrete_link_skill_list = AssetMap.GetAsset<DiscreteLinkSkillListParameter>("parameter");

        // With no matching id, Param stays null and Execute returns at once.
        Parameter = discrete_link_skill_list.LinkSkillList.Where(x => x.Id == id).FirstOrDefault();
        if (Parameter == null)
            return;

        Param = Parameter as DiscreteLinkSkillParameter;


        //Effect
        Singleton<EffectManager>.I.RegisterEffect(
            AssetMap.GetAsset<GameObject>(Param.EffectNameKey), Param.EffectNameKey + Param.EffectSize, 20);

        Singleton<EffectManager>.I.RegisterEffect(
            AssetMap.GetAsset<GameObject>(Param.DamageEffectNameKey), Param.DamageEffectNameKey + Param.DamageEffectSize, 20);

        // Calls SetEffectParameter 20 times for each key, which matches the 20 instances passed to
        // RegisterEffect above.
        for (int i = 0; i < 20; ++i)
        {
            SetEffectParameter(Param.EffectNameKey, Param.EffectSize);
            SetEffectParameter(Param.DamageEffectNameKey, Param.DamageEffectSize);
        }
    }

    public override void Execute()
    {
        if (Param == null)
            return;

        // The coroutine is started by its name as a string, so renaming Shoot means changing this
        // string too.
        StartCoroutine("Shoot");

        Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_LinkDiscrete);

        base.Execute();
    }

    IEnumerator Shoot()
    {
        // Example: Count 3 and Gap 0.2 launch projectiles at about 0, 0.2 and 0.4 seconds.
        for (int i = 0; i < Param.Count; i++)
        {
            EffectBase effect = Singleton<EffectManager>.I.CreateEffect(Param.EffectNameKey + Param.EffectSize);
            effect.transform.position = Param.EffectStartPosition;
            effect.gameObject.SetActive(true);

            // The start point is the effect's position, EffectStartPosition; the end is random
            // in x and z within ShootRange at height
            // ExplosionPoint.
            ShootBullet(effect.gameObject, effect.transform.position, new Vector3(
                UnityEngine.Random.Range(-Param.ShootRange, Param.ShootRange),
                Param.ExplosionPoint,
                UnityEngine.Random.Range(-Param.ShootRange, Param.ShootRange)));

            yield return new WaitForSeconds(Param.Gap);
        }
    }


    /// <summary>
    /// Tweens t from 0 to 1 over Param.MoveTime. Each update places obj on the straight line at t
    /// and turns it about a random axis, chosen once per bullet. On completion it calls Attack at
    /// the final position and returns the projectile effect to the manager.
    /// </summary>
    public void ShootBullet(GameObject obj, Vector3 startPoint, Vector3 endPoint)
    {
        LinearCurve curve = new LinearCurve(new[] { startPoint, endPoint }, -1);
        Vector3 axis = UnityEngine.Random.onUnitSphere;

        iTween.ValueTo(obj, new Hashtable()
        {
            {"from", 0f},
            {"to", 1f},
			{"time", Param.MoveTime},
            {
                "onupdate", new Action<float>(t =>
                {
					// The Unity bool check skips updates once obj has been destroyed.
					if (obj) 
					{
						obj.transform.position = curve.Evaluate(t);
						// At t = 1 the angle reaches 720 × 1.5 = 1080 degrees, which is three full
						// turns.
						obj.transform.rotation = Quaternion.AngleAxis(720f * 1.5f * t, axis);
					}
                })
            },
            {
                "oncomplete", new Action(() =>
                {
                    if (obj != null)
                    {
                        Attack(obj.transform.position);
                        EffectBase effect = obj.GetComponent<EffectBase>();
                        if (effect != null)
                        {
                            Singleton<EffectManager>.I.DestroyEffect(effect);
                        }
                    }
                })
            }
        });
    }

    /// <summary>
    /// Does the same sphere hit as the circle skill, but at the landing point and with the impact
    /// effect. Each opponent is pushed away from that point.
    /// </summary>
    public void Attack(Vector3 center)
    {
        //Damage
        Sphere sphere = default(Sphere);
        sphere.center = center;
        sphere.radius = Param.Radius;

        //Effect
        EffectBase effect = Singleton<EffectManager>.I.CreateEffect(Param.DamageEffectNameKey + Param.DamageEffectSize);
        effect.transform.position = center;
        effect.gameObject.SetActive(true);

        //Effect's end time
        float time = effect.GetMaxDuration();

        AIUtil.InvokeAfterSeconds(Character, () =>
        {
            Singleton<EffectManager>.I.DestroyEffect(effect);
        }, time);

        var targets = StageObjectUtils.Alive(UnityUtils.Existing(StageObjectUtils.StageObjectsIntersectsWith(sphere))).ToArray();

        //Opponents that are active
        var opponents =
            StageObjectUtils.Opponents(targets, Owner)
                .Where(stageObj => stageObj.gameObject.activeInHierarchy)
                .ToArray();

        //Damage
        foreach (StageObjectBase opponent in opponents)
        {
            Damage(opponent, (opponent.CacheTrans.position - effect.transform.position).normalized);
        }
    }
}
