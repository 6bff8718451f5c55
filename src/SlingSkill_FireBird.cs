/*
 * Fire bird skill: each shot spawns a bird at the user's ground position facing the user's way,
 * keeps it alive for a 3.5-second value tween, and damages whatever its collision callback
 * reports. shoot_lock blocks a new shot for the first 1.5 s of each flight and drives the charge
 * gauge. shoot_num counts birds still in flight and keeps the skill from finishing. Update and
 * Pull only show or hide the blade pulling effect.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// SE付き
/// ファイアバードスキル（スロースキル）
/// demo用
/// </summary>
public class SlingSkill_Firebird : SlingSkillBase
{
    #region constants

    /// <summary>
    /// バードが撃つ間隔(sec)
    /// </summary>
    private const float INTERVAL_TIME = 1.5f;

    /// <summary>
    /// 画面端から画面端に飛んでいる時間
    /// </summary>
    private const float ROAD_TIME = 3.5f;

    /// <summary>
    /// ターゲッティング用
    /// </summary>
    private const float TARGET_HEIGHT = 0.25f;

    /// <summary>
    /// ターゲッティング用
    /// </summary>
    private const float SPLASH_ATTACK_RADIUS = 2.5f;

    /// <summary>
    /// バードの移動速度
    /// </summary>
    private const float SPEED = 0f;

    #endregion

    #region fields

    /// <summary>
    /// バードエフェクトのPrefab
    /// </summary>
    private UnityEngine.Object bird_prefab;

    /// <summary>
    /// 飛行中のバードの数
    /// </summary>
    private int shoot_num = 0;

    /// <summary>
    /// True from Shoot until 1.5 s into the flight; IsPullEnable returns its negation.
    /// </summary>
    private bool shoot_lock = false;

    /// <summary>
    /// Resources path used by LoadEffect; PrepareAssets reads the bird from the asset map instead.
    /// </summary>
    private readonly string EFFECT_PATH = "Effects/Sling_Skill/prefab/fire_bird";
    #endregion

    #region SlingSkillBase

    /// <summary>
    /// 発射方法
    /// </summary>
    public override SKILL_LAUNCH_TYPE LaunchType
    {
        get { return SKILL_LAUNCH_TYPE.CHARGE_WAIT; }
    }

    /// <summary>
    /// このスキルの効果タイプを取得する
    /// </summary>
    public override SKILL_EFFECT_TYPE EffectType
    {
        get { return SKILL_EFFECT_TYPE.DAMAGE; }
    }

    /// <summary>
    /// カットイン時の背景エフェクト
    /// </summary>
    public override string EFFECT_WORLD_PATH
    {
        get { return "Effects/Sling_Skill/prefab/back_ground/background_fire_01"; }
    }

    /// <summary>
    /// 弾エフェクトのパス
    /// </summary>
    protected virtual string EFFECT_BULLET_PATH
    {
        get { return "Effects/bullet/new_bullet/bullet_fire"; }
    }

    /// <summary>
    /// Effectを読み込む。
    /// </summary>
    /// <returns>読み込みに成功したか。</returns>
    public override bool PrepareAssets()
    {
        // Fails when the asset map has no "Bird" entry, leaving bird_prefab null.
        bird_prefab = this.AssetMap.GetAsset("Bird");
        if (null == bird_prefab)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Effectを開放する。
    /// </summary>
    public override void UnprepareAssets()
    {
        // 現在は読み込むだけなので何もする必要はなし。
    }

    /// <summary>
    /// Effectを読み込む。
    /// </summary>
    protected override void LoadEffect()
    {

        // Replaces bird_prefab with the Resources copy; Shoot instantiates whichever was assigned
        // last.
        bird_prefab = Resources.Load(EFFECT_PATH);
    }

    /// <summary>
    /// スキルの制御中フラグ
    /// </summary>
    public override bool DontFinishSlingSkill 
    {
		get
        {
            // True while at least one bird flight has not completed; flights can overlap because
            // the lock lifts before a flight ends.
            return shoot_num > 0;
        }
    }

    /// <summary>
    /// カーブ情報
    /// </summary>
    public override ICurve Curve 
    { 
        get
        {
            // Returns no trajectory; Shoot ignores its curve argument.
            return null;
        }
    }

    /// <summary>
    /// 発射時に着弾位置を描画するかどうか
    /// </summary>
    public override bool ShowEndPoint              
    {
        get { return false; }
    }

    /// <summary>
    /// pull（引っ張り処理）
    /// </summary>
    /// <remarks>
    /// スキル開始時に呼ばれます
    /// チャージ開始
    /// </remarks>
    public override void Pull()
    {
        // チャージ音は鳴らさないのでチャージ中の呼び出しはなし
        if (IsReadyToShoot)
        {                        
            User.Effect.BladePulling.Begin();
            User.Effect.BladePulling.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
        }
    }

    /// <summary>
    /// スラスキリースキルが撃てるかどうか
    /// </summary>
    public override bool IsPullEnable()
    {
        return !shoot_lock;
    }

    /// <summary>
    /// shoot(射出)
    /// </summary>
    /// <param name="curve">軌道</param>
    /// <param name="randomSeed">ランダムシード</param>
    public override void Shoot(ICurve curve, int? randomSeed)
    {
        // Counts this bird as in flight and blocks the next pull until the tween releases the
        // lock.
        shoot_num++;
        shoot_lock = true;
        Singleton<Sounds>.I.PlaySkillSE( Singleton<Sounds>.I.SkillSE.Skill_Phenix_Fly );

        GameObject effect = UnityEngine.Object.Instantiate(bird_prefab) as GameObject;
        SlingSkillBullet bullet = effect.GetComponent<SlingSkillBullet>();
        
        // On each collision, plays the hit sound, applies one damage operation built from the
        // rounded attack powers, and clears the bullet.
        bullet.OnCollidedEvent = enemy =>
        {
            //ダメージ SE
            Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Phenix_Hit);
            
            int attackPower = Mathf.RoundToInt(GetAttackPower());
            int attar_attackPower = Mathf.RoundToInt(GetAttrAttackPower());
            Operation damage = CreateSkillDamageOperation( enemy, attackPower , attar_attackPower, GetAttribute() );
            enemy.Operator.ExecuteOperations(new[] { damage });
            bullet.Clear();
        };

        Transform bulletTransform = bullet.transform;

        Vector3 origin_pos = User.CacheTrans.position;
        // The bird starts at the user's x and z on the ground plane, y = 0, with the user's local
        // rotation.
        origin_pos = new Vector3(origin_pos.x, 0, origin_pos.z);

        Vector3 dir_xz = User.CacheTrans.forward;

        //ゲイルスラの発射位置に幅瞬間移動
        bulletTransform.position = origin_pos;
        bulletTransform.localRotation = User.CacheTrans.localRotation;


        Hashtable ht = new Hashtable();
        ht["name"] = "shoot";
        ht["from"] = 0f;
        ht["to"] = ROAD_TIME;
        ht["time"] = ROAD_TIME;
        ht["onupdate"] = (Action<float>)((t) =>
        {          
            // With SPEED at 0, the computed position stays at origin_pos for the whole flight.
            bulletTransform.position = origin_pos + dir_xz * t * SPEED;

            // The lock lifts once t reaches 1.5 while the bird flies on until 3.5. The gauge reads
            // t / 1.5, so t = 0.75 gives 0.5, and it passes 1 afterwards.
            shoot_lock = (t < INTERVAL_TIME);
            UpdateChargeGauge( t / INTERVAL_TIME );
        });
        ht["easetype"] = iTween.EaseType.linear;
        // On completion the bird leaves the in-flight count, pulling is unlocked and the bird
        // object is destroyed.
        ht["oncomplete"] = new Action(() => {
            shoot_num--;
            shoot_lock = false;
            UnityEngine.Object.Destroy(effect);

            bullet.Clear();

        });

        // The tween runs on the instantiated bird itself, since bullet is a component of it.
        iTween.ValueTo(bullet.gameObject, ht);
    }

    /// <summary>
    /// cancel(撃ち合間でのキャンセル処理)
    /// </summary>
    public override void Cancel()
    {
        User.Effect.BladePulling.End();
    }

    /// <summary>
    /// forced cancel(完全中止処理)
    /// </summary>
    public override void Finish()
    {
        // A forced stop only hides the pulling effect; birds already flying finish their tweens.
        Cancel();
    }

    void Update()
    {
        // Shows the pulling effect every frame the skill is ready and cancels it otherwise.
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

    #endregion
}
