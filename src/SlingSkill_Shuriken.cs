/*
 * Throws a shuriken straight ahead at ground level each time the skill fires. It moves linearly
 * for three seconds and damages any stage object it collides with, then is cleared. Each throw
 * instantiates a fresh copy of the prefab loaded in LoadEffect. It also registers a finalizer that
 * stops the copy's tween when aborted and destroys the copy. Pull and Update keep the blade
 * pulling effect on the user's primary hand while a shot is ready, and end it otherwise.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// 手裏剣でジャボ
/// </summary>
public class SlingSkill_Shuriken : TerminatableSlingSkill
{
    private const float DURATION = 3.0f;
    private const float SPEED = 15;
    private Object shuriken_prefab;

    private readonly string EFFECT_PATH = "Effects/Sling_Skill/prefab/Shuriken_01";

    public override SKILL_LAUNCH_TYPE LaunchType { get { return SKILL_LAUNCH_TYPE.CONTINUOUS; } }
    public override SKILL_EFFECT_TYPE EffectType { get { return SKILL_EFFECT_TYPE.DAMAGE; } }
    public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; } }

    /// <summary>
    /// The prefab is loaded here and instantiated per throw, so LoadEffect must run before any
    /// shot.
    /// </summary>
    protected override void LoadEffect()
    {
        shuriken_prefab = Resources.Load(EFFECT_PATH);
    }

    public override ICurve Curve { get { return null; } }

    /// <summary>
    /// Keeps the skill alive until the base reports it ready to finish.
    /// </summary>
    public override bool DontFinishSlingSkill { get { return IsReadyForFinish == false; } }

    public override bool ShowEndPoint
    { get { return false; } }

    public override void Pull()
    {
        if (IsReadyToShoot)
        {
            User.Effect.BladePulling.Begin();
            User.Effect.BladePulling.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
        }
    }

    public override void Shoot(ICurve curve, int? randomSeed)
	{
		ShootShuriken (User.CacheTrans.forward);
	}

    protected void ShootShuriken(Vector3 dir)
    {
        Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Shuriken);

        var effect = Instantiate(shuriken_prefab) as GameObject;
        var bullet = effect.GetComponent<SlingSkillBullet>();
        var bulletTransform = bullet.transform;
        var origin_pos = User.CacheTrans.position;
        // The start point is flattened to y 0, so the throw travels at ground level whatever the
        // user's height.
        origin_pos = new Vector3(origin_pos.x, 0, origin_pos.z);
        bulletTransform.position = origin_pos;
        bulletTransform.localRotation = User.CacheTrans.localRotation;
        bullet.OnCollidedEvent = stageObject =>
            {
                var attackPosition = stageObject.transform.position;
                attackPosition = new Vector3(attackPosition.x, 0, attackPosition.z);

                int attackPower = Mathf.RoundToInt(GetAttackPower());
                int attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower());
                var damage = CreateSkillDamageOperation(stageObject, attackPower, attr_attackpower, GetAttribute(), null);
                stageObject.Operator.ExecuteOperations(damage);
                bullet.Clear();
            };
        var jabo_params = new Hashtable{
            {"name", "shoot"},
			{"from", 0},
			{"to", DURATION},
			{"time", DURATION},
			{"onupdate", new System.Action<float>(t => 
				{
					// t runs from 0 to DURATION in real seconds, so distance is speed times time:
					// 30 units after 2 seconds and 45 at the end.
					bulletTransform.position = origin_pos + dir * t * SPEED;
				}
			)},
			{"easetype", iTween.EaseType.linear},
			{"oncomplete", GetCompleter(bullet)},
		};
        // When aborted, the named tween is stopped before the instance is destroyed. In every case
        // the instance is destroyed and the bullet cleared.
        RegisterFinalizer(bullet, aborted =>
        {
            if (aborted) 
            {
                iTween.StopByName(bullet.gameObject, "shoot");
            }
            UnityEngine.Object.Destroy(effect);
            bullet.Clear();
        });
		iTween.ValueTo (bullet.gameObject, jabo_params);
    }

    public override void Cancel()
    {
        User.Effect.BladePulling.End();
    }

    public override void Finish()
    {
        Cancel();
    }

    void Update()
    {
        if (IsReadyToShoot)
        {
            User.Effect.BladePulling.Begin();
            User.Effect.BladePulling.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
        }
        else
        {
            Cancel();
        }
    }
}
