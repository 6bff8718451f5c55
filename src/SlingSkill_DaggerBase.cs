/*
 * Runs a dagger-volley sling skill. A pool of twelve dagger effects is filled at load time.
 * Pulling raises pooled daggers into a fan around the user, and releasing fires each one toward
 * the end of a bounce curve before returning it to the pool. Awake and LoadEffect build the pool,
 * Pull starts the CreateDagger coroutine and a 20-second teardown timer, Update rebuilds the curve
 * and drives the charge gauge, and Shoot starts ShootIce. The flags is_create_dagger and
 * is_enable_shoot and the counter shoot_num are shared by these coroutines and block re-pulling
 * until a volley has been recycled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class SlingSkill_DaggerBase : SlingSkill_Lance {
    #region constants

    /// <summary>
    /// 上下振幅　最大高さ
    /// </summary>
    private const float MAX_HEIGHT = .5f *3;

    /// <summary>
    /// 前後振幅　最小距離
    /// </summary>
    private const float MIN_RANGE = 1f;
    /// <summary>
    /// 前後振幅　最大距離
    /// </summary>
    private const float MAX_RANGE = 12f;
	/// <summary>
    /// ヒットした時のダメージの間隔（秒）
    /// </summary>
    private const float ATTACK_INTERVAL = 0.2f;

    #endregion
    /// <summary>
    /// ターゲットの高さ　常時
    /// </summary>
    private const float TARGET_HEIGHT = 1f;
    /// <summary>
    /// 短剣が撃たれて敵に着弾するまで掛かる時間
    /// </summary>
    private const float DURATION = .4f;
    /// <summary>
    /// 短剣の移動速度
    /// </summary>
    private const float SPEED = .3f;
    /// <summary>
    /// 短剣が発射する間隔
    /// </summary>
    private const float SHOOT_INTERVAL = .04f;
    /// <summary>
    /// 短剣を生み出す間隔（登場するときの間隔）
    /// </summary>
    private const float EMARGE_DAGGER_INTERVAL = .08f;
    /// <summary>
    /// 短剣が出現する時間
    /// </summary>
    private const float EMARGE_DAGGER_DURATION = .4f;
    /// <summary>
    /// 強いレーザー音（BGM除く）が流れる時間
    /// </summary>
    public const float STRONG_LASER_TIME = 0.96f;
    /// <summary>
    /// 生み出す剣の数
    /// </summary>
    private const int daggernum = 12;

    /// <summary>
    /// 追跡用
    /// </summary>
    private GameObject effect;

    /// <summary>
    /// Rebuilt by Update on every frame the skill is ready to shoot and null until then, so
    /// GetTargetPos and GetShootPos need Update to have run first.
    /// </summary>
    private BounceCurve _curve;
    /// <summary>
    /// Its end point at t = 1 is where every dagger is aimed and where the dagger fan is turned.
    /// </summary>
    public override ICurve Curve
    {
        get { return _curve; }
    }

    bool is_repeat_damage_enable;
    /// <summary>
    /// Counts running ShootIce volleys; ShootIce and UnloadEffect set it back to zero.
    /// </summary>
    int shoot_num = 0;

    /// <summary>
    /// ヒットエフェクトのプレハブ
    /// </summary>
    private GameObject m_EffectPrefab;
    /// <summary>
    /// ヒットエフェクトを保存する場所
    /// </summary>
    private GameObject EffectBuffObj;
    /// <summary>
    /// Cleared by Shoot and set again only at the end of ShootIce, so IsPullEnable reports false
    /// while daggers are in flight.
    /// </summary>
    private bool is_enable_shoot = true;
    /// <summary>
    /// Lets Pull start CreateDagger only once per volley; ShootIce sets it back to true after
    /// recycling the daggers.
    /// </summary>
    private bool is_create_dagger = true;
    /// <summary>
    /// Makes the 20-second ShootLimit timer start on the first Pull only; Awake resets it.
    /// </summary>
    bool is_first_pull = true;

    /// <summary>
    /// 生成した剣を入れる場所
    /// </summary>
    private GameObject[] dagger = new GameObject[daggernum];

    /// <summary>
    /// Default hit count per dagger; at 1 the collision callback applies damage once instead of
    /// starting RepeatAttack.
    /// </summary>
    int repeatAttackNum = 1;
    
    #region override

    /// <summary>
    /// Recreates the root object, buffer parent and pool when an earlier UnloadEffect removed them,
    /// then starts dagger creation once per volley.
    /// </summary>
    public override void Pull()
    {
        if (effect == null)
        {
            effect = new GameObject("Dagger");
        }
        if (EffectBuffObj == null)
        {
            EffectBuffObj = new GameObject("IceDaggerBuffObj");
        }
        if (m_EffectPrefab == null)
        {
            LoadEffect(DAGGER_PATH);
        }
        
        // Only the first pull arms the 20-second timer that unloads every dagger effect when it
        // runs out.
        if (is_first_pull)
        {
            ShootLimit(effect);
            is_first_pull = false;
        }
        if (is_create_dagger)
        {
            StartCoroutine("CreateDagger");
            is_create_dagger = false;
            // Reset only together with dagger creation, so repeated Pull calls within one volley
            // do not restart the charge gauge.
            _pullingStartTime = Time.time;
        }
        
        // Update reads this flag to fill the charge gauge and to start the loop particles after
        // STRONG_LASER_TIME.
        _pulling = true;
        User.Effect.BladePulling.Begin();
        User.Effect.BladePulling.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
    }

    #endregion

    #region Members

    /// <summary>
    /// Pool of inactive daggers; LoadEffect fills it with twelve instances and DestroyEffect
    /// refills it up to daggernum.
    /// </summary>
    Queue<GameObject> m_EffectBuffer = new Queue<GameObject>();
    /// <summary>
    /// Keeps the skill from finishing while a ShootIce volley is still running.
    /// </summary>
    public override bool DontFinishSlingSkill{
    	get{
    		return shoot_num >= 1;
    	}
    }
    
    public override string EFFECT_WORLD_PATH
    {
        get { return "Effects/Sling_Skill/prefab/back_ground/background_Snowstorm_01"; }
    }

    
    /// <summary>
    /// 短剣のeffectのパスを返す
    /// デフォルトでは今まで通りのIce_Dagger
    /// </summary>
    protected virtual string DAGGER_PATH
    {
        get { return "Effects/Sling_Skill/prefab/Ice_Dagger"; }
    }

    /// <summary>
    /// ヒットした時のeffectのパスを返す
    /// デフォルトでは今まで通りのbullet_impact_ice
    /// </summary>
    protected virtual string BULLET_PATH
    {
        get { return "Effects/bullet/bullet_impact/bullet_impact_ice"; }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// スロースキルが撃てるかどうか
    /// </summary>
    /// <returns><c>true</c> プルフラグが降りてる場合</returns>
    public override bool IsPullEnable()
    {
        return is_enable_shoot;
    }

    /// <summary>
    /// 連撃数を取得するメソッド
    /// </summary>
    /// <returns>The num.</returns>
    public virtual int RepeatNum() {
        // Subclasses override this; any value above 1 sends each hit through RepeatAttack.
        return repeatAttackNum;
    }

    /// <summary>
    /// 発射時に着弾位置を描画するかどうか
    /// </summary>
    public override bool ShowEndPoint
    {
        get { return true; }
    }

    #endregion

    #region Private methods


    /// <summary>
    /// 短剣の着弾を定めるための座標を取得するメソッド
    /// </summary>
    /// <returns>The target position.</returns>
    private Vector3 GetTargetPos()
    {
        // Evaluates the curve at its end, t = 1; Curve is null until Update has built it.
        return Curve.Evaluate(1f);


    }

    /// <summary>
    /// Creates the dagger.
    /// </summary>
    /// <returns>The dagger.</returns>
    IEnumerator CreateDagger() {

        // Places the dagger root at the user and turns it toward the curve end, so the DaggerPos
        // offsets of its children follow the aim direction.
        effect.transform.position = User.CacheTrans.position;    
        effect.transform.rotation= Quaternion.LookRotation(GetShootPos(effect));

        // Fills each empty slot from the pool, 0.08 s apart, so twelve daggers take 12 × 0.08 =
        // 0.96 s of waits. A slot is skipped when the pool is empty or the slot is still occupied.
        for (int i = 0; i < daggernum; i++) {
            if (m_EffectBuffer.Count > 0 && dagger[i]==null) {
                // CreateEffect parents the pooled dagger under the root with DaggerPos[i] as its
                // local position and no local rotation.
                dagger[i] = CreateEffect(DAGGER_PATH, DaggerPos[i], Quaternion.identity);
                EmergeDagger(new Vector3(0, TARGET_HEIGHT, 0), dagger[i]);

                yield return new WaitForSeconds(EMARGE_DAGGER_INTERVAL);
            }

        }
    }

    /// <summary>
    /// 制限時間が終わったらDAGGERを消すためのメソッド
    /// </summary>
    /// <param name="obj">Object.</param>
    private void ShootLimit(GameObject obj) {
        // Uses a 0-to-20 value tween over 20 s purely as a timer: the update callback does
        // nothing, and completion unloads all dagger effects if obj still exists.
        Hashtable ht = new Hashtable();
        ht["name"] = "shootlimit";
        ht["from"] = 0f;
        ht["to"] = 20f;
        ht["time"] = 20f;
        ht["onupdate"] = (Action<float>)((t) =>{
            });
        ht["oncomplete"] = (Action)(() => {
            if (obj) {

                    UnloadEffect(false);
                }

            });
        iTween.ValueTo(obj, ht);

        
    }

    /// <summary>
    /// ダガーが生み出される演出
    /// </summary>
    /// <param name="dir">Dir.</param>
    /// <param name="obj">Object.</param>
    void EmergeDagger(Vector3 dir, GameObject obj) {
        Transform objTransform = obj.transform;

        // The update callback adds dir × t × 0.1 to the local position on every tween update, so
        // the rise accumulates frame by frame. With dir = (0, 1, 0) and t near 0.4, one update
        // lifts the dagger about 0.04 units.
        Hashtable ht = new Hashtable();
        ht["name"] = "emerge";
        ht["from"] = 0f;
        ht["to"] = EMARGE_DAGGER_DURATION;
        ht["time"] = EMARGE_DAGGER_DURATION;
        ht["onupdate"] = (Action<float>)((t) =>{
           

               objTransform.localPosition += dir * t * 0.1f;

            });
        ht["easetype"] = iTween.EaseType.easeOutBack;
        iTween.ValueTo(obj.gameObject, ht);
    }

    /// <summary>
    /// pullを離した時に打つメソッド
    /// </summary>
    /// <param name="curve">Curve.</param>
    /// <param name="randomSeed">Random seed.</param>
    public override void Shoot(ICurve curve, int? randomSeed)
    {

        // Ends the hand particles and the pulling state before the volley starts.
        User.Effect.LanceHandParticles.End();
        User.Effect.LanceHandLoopParticles.End();
        _pulling = false;

            // Halts dagger creation still in progress; only daggers already created are fired.
            StopCoroutine("CreateDagger");
            
            is_enable_shoot = false;
            
            if (effect != null) {
                
                    StartCoroutine(ShootIce(dagger));

            }

      
    }

    /// <summary>
    /// 短剣を撃つ処理
    /// </summary>
    /// <returns>The ice.</returns>
    /// <param name="bulletobj">Bulletobj.</param>
    IEnumerator ShootIce(GameObject[] bulletobj) {

        // Marks the volley as running, so DontFinishSlingSkill holds the skill open.
        shoot_num++;
        // Fires slots in array order, 0.04 s apart, skipping empty ones; twelve daggers take 0.48
        // s to leave.
        foreach (GameObject obj in bulletobj) {
            
                
            if (obj != null) {
                ShootDagger(GetShootPos(obj), obj);
                yield return new WaitForSeconds(SHOOT_INTERVAL);
                }
            }



        // Waits out the 0.4 s flight tween of the last dagger before recycling.
        yield return new WaitForSeconds(0.4f);
        
        // Returns every dagger to the pool and empties the slots, so the next CreateDagger can
        // refill them.
        for (int i = 0; i < dagger.Length; i++) {
            
            DestroyEffect(dagger[i]);
            dagger[i] = null;
            

        }
        // Resetting these three together re-enables pulling and dagger creation for the next
        // volley.
        shoot_num = 0;
        is_enable_shoot = true;
        is_create_dagger = true;

        

    }

    /// <summary>
    /// 連撃のエフェクト用
    /// </summary>
    /// <returns>The attack.</returns>
    /// <param name="damage">Damage.</param>
    /// <param name="enemy">Enemy.</param>
    IEnumerator RepeatAttack(Operation damage, StageObjectBase enemy)
    {
        // Applies the same damage operation RepeatNum() times, 0.2 s apart, and stops early once
        // the enemy is gone or dead. With RepeatNum() = 3, hits land at 0, 0.2 and 0.4 s.
        for (int i = 0; i < RepeatNum(); ++i)
        {
            if (enemy == null || enemy.IsDead)
            {
                break;
            }

            enemy.Operator.ExecuteOperations(new[] { damage });
            yield return new WaitForSeconds(ATTACK_INTERVAL);
        }
    }

    /// <summary>
    /// 短剣を撃つ処理
    /// </summary>
    /// <param name="dir">Dir.</param>
    /// <param name="bulletobj">Bulletobj.</param>
    private void ShootDagger(Vector3 dir, GameObject bulletobj) {

        // Plays one cut sound per dagger, then moves the dagger with a value tween from 0 to 0.4
        // over 0.4 s.
        Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Player_AttackCut);

        SlingSkillBullet bullet = bulletobj.GetComponent<SlingSkillBullet>();
        Transform bulletTransform = bulletobj.transform;
        
        Hashtable ht = new Hashtable();
        ht["name"] = "shoot";
        ht["from"] = 0f;
        ht["to"] = DURATION;
        ht["time"] = DURATION;
        ht["onupdate"] = (Action<float>)((t) =>{

                // Each update adds dir × t × 0.3 to the world position. dir is the unnormalized
                // vector to the target, so longer throws move faster. Movement stops once the
                // dagger is below y = 0, and back easing lets t dip below zero at first, which
                // nudges the dagger backwards.
                if (bulletTransform.position.y >= 0) {
                    bulletTransform.position += dir * t * SPEED;
                }
            });
        ht["easetype"] = iTween.EaseType.easeInOutBack;
        iTween.ValueTo(bulletobj, ht);
    }

    private Vector3 GetShootPos(GameObject obj)
    {
        // Vector from obj to the curve end. It is used both as a look direction and as the
        // per-update step in ShootDagger.
        return GetTargetPos() - obj.transform.position;
    }


    /// <summary>
    /// Only ends the blade pulling effect; daggers already created stay in place.
    /// </summary>
    public override void Cancel()
    {
        User.Effect.BladePulling.End();
    }

    /// <summary>
    /// 引く途中に連携キャンセルした時の処理
    /// </summary>
    public override void Finish()
    {
        // Besides cancelling, tears down every dagger, the pool and the root objects; a later Pull
        // recreates the roots and reloads the pool.
        Cancel();
        User.Effect.LanceHandParticles.End();
        User.Effect.LanceHandLoopParticles.End();

        UnloadEffect(false);


    }
    /// <summary>
    /// エフェクトのロードを行います。
    /// </summary>
    /// <returns><c>true</c> if the effect loaded; otherwise, <c>false</c>.</returns>
    /// <param name="path">Path.</param>
    private bool LoadEffect(string path)
    {
        // Returns false for a null or empty path, and true without reloading when a prefab is
        // already held.
        if (string.IsNullOrEmpty(path)) {
            _logger.LogWarning("The effect path is null or empty.");
            return false;
        }

        if (m_EffectPrefab != null) {
            return true;	//	既に読み込み済みです。
        }
        
        m_EffectPrefab = Resources.Load(path, typeof(GameObject)) as GameObject;

        if (m_EffectPrefab != null) {
            // 剣の数分の弾を生成する
            for(int i=0; i<daggernum; i++)
            {
                // Prefills the pool. Each instance gets its collision callback and is then parked,
                // inactive, through DestroyEffect.
                GameObject newGameObj = (GameObject)Instantiate(m_EffectPrefab);

                SlingSkillBullet bullet = newGameObj.GetComponent<SlingSkillBullet>();
                // On a hit, the attack powers are rounded and the damage operation is built. Only
                // for a live enemy does the impact effect spawn at the dagger and damage apply,
                // once or through RepeatAttack. The bullet is cleared in every case.
                bullet.OnCollidedEvent = enemy =>
                {
                    int attackPower = Mathf.RoundToInt(GetAttackPower());
                    int attar_attackPower = Mathf.RoundToInt(GetAttrAttackPower());

                    Operation damage = CreateSkillDamageOperation(enemy, attackPower , attar_attackPower, GetAttribute(), null);
                    if (enemy != null && enemy.IsDead == false)
                    {
                        Singleton<EffectManager>.I.CreateEffect(BULLET_PATH, bullet.transform.position);

                        
                        if (RepeatNum() > 1) {
                                StartCoroutine(RepeatAttack(damage, enemy));
                            } else {
                                enemy.Operator.ExecuteOperations(new[] { damage });
                            }
                        
                    }
                    bullet.Clear();
                };
                if (newGameObj != null)
                {
                    DestroyEffect(newGameObj);
                }
            }

            _logger.LogDebug("The effect '{0}' loaded.", path);
            return true;
        }

        _logger.LogWarning("Effect '{0}' not found.", path);
        return false;
    }
    /// <summary>
    /// エフェクトをアンロードする
    /// </summary>
    /// <param name="unload_option">True ならば Resources.UnloadUnusedAssets も行います。</param>
    private void UnloadEffect(bool unload_option = false)
    {
        // Destroys the pooled instances, drops the prefab reference, and destroys the root, the
        // buffer parent and every dagger slot, so a later Pull must rebuild them.
        while (0 < m_EffectBuffer.Count) {
            GameObject obj = m_EffectBuffer.Dequeue();
            if(obj != null) {
                UnityEngine.Object.Destroy(obj);
            }
            m_EffectBuffer.Clear();
        }
        if (m_EffectPrefab != null) {
            m_EffectPrefab = null;
        }

        if (effect != null) {

            UnityEngine.Object.Destroy(effect);
        }

        if (effect != null) {
            
            UnityEngine.Object.Destroy(EffectBuffObj);
        }



        if (dagger != null) { 

            foreach (GameObject obj in dagger) {
                UnityEngine.Object.Destroy(obj);
            }
        }

        // Clears the running-volley count, so DontFinishSlingSkill no longer holds the skill.
        shoot_num = 0;

        if (unload_option) {
            Resources.UnloadUnusedAssets();
        }
    }
    /// <summary>
    /// エフェクトを作成する
    /// </summary>
    /// <returns>The effect.</returns>
    /// <param name="effect_path">Effect_path.</param>
    /// <param name="position">Position.</param>
    /// <param name="rotation">Rotation.</param>
    private GameObject CreateEffect(string effect_path, Vector3 position, Quaternion rotation)
    {
        // Loads the prefab on demand and returns null if that fails.
        if (m_EffectPrefab == null && !LoadEffect(effect_path)) {
            return null;
        }
        
        // Reuses a pooled instance when one is available, putting it under the dagger root with
        // the given local pose before activating it.
        if (0 < m_EffectBuffer.Count) {
            GameObject creatEffectObject = m_EffectBuffer.Dequeue();

                creatEffectObject.transform.parent = effect.transform;
                creatEffectObject.transform.localPosition = position;
            //Tranformをリセットするコードを追加
                creatEffectObject.transform.localRotation = rotation;
                
            creatEffectObject.SetActive(true);
            return creatEffectObject;
        }
        
        // With no pooled instance, a new one is instantiated at the given world pose and parented
        // to the root; it is not queued here.
        GameObject obj = Instantiate(m_EffectPrefab, position,rotation)as GameObject;
        obj.transform.parent = effect.transform;
        if (obj == null) {
            return null;
        }

        if (m_EffectBuffer == null) {
            m_EffectBuffer = new Queue<GameObject>();
        }

        
        return obj;
    }
    /// <summary>
    /// 生成したエフェクトを削除する
    /// </summary>
    /// <param name="obj">Object.</param>
    private void DestroyEffect(GameObject obj)
    {
        // Null objects are ignored. Otherwise the object moves under the buffer parent with its
        // transform reset and is deactivated. It is queued only while the pool holds fewer than
        // twelve.
        if(obj == null) {
            return;
        }

        Transform objTransform = obj.transform;
        objTransform.parent = EffectBuffObj.transform;
        objTransform.position = Vector3.zero;
        objTransform.rotation = Quaternion.identity;
        objTransform.localScale = Vector3.one;
        
        obj.SetActive(false);
        if(m_EffectBuffer.Count < daggernum) {
            m_EffectBuffer.Enqueue(obj);
        }
    }

    #endregion
    private static Logger _logger = Logging.GetLogger("root.effect-manager");

    #region MonoBehaviour

    /// <summary>
    /// Preloads daggernum impact effects for BULLET_PATH, creates the dagger root and buffer
    /// parent, and fills the pool. BULLET_PATH and DAGGER_PATH are virtual, so each subclass's
    /// paths are used.
    /// </summary>
    void Awake()
    {
        Singleton<EffectManager>.I.LoadEffect(BULLET_PATH, daggernum);
        effect = new GameObject("DaggerEffect");
        
        EffectBuffObj = new GameObject("IceDaggerBuffObj");

        LoadEffect(DAGGER_PATH);
        is_first_pull = true;
        is_create_dagger = true;
    }

    void Update()
    {
        // While ready, builds the curve from MIN_RANGE ahead of the firing point out to MAX_RANGE
        // scaled by sling power, ending at TARGET_HEIGHT. At power 0.5 the end lies 6 units ahead
        // and the arc height is 1.5 × 0.5 = 0.75.
        if (IsReadyToShoot)
        {
            Vector3 min = User.WeaponControl.BulletFiringPoint + User.CacheTrans.forward * MIN_RANGE;
            Vector3 max = User.WeaponControl.BulletFiringPoint + User.CacheTrans.forward * MAX_RANGE * User.Sling.Power;
            max.y = TARGET_HEIGHT;
            _curve = new BounceCurve(min, max, MAX_HEIGHT * User.Sling.Power, 1, 0f);

            User.Effect.BladePulling.Begin();
            User.Effect.BladePulling.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);

            if (effect != null) {
                
                // Keeps the dagger fan facing the current curve end while the player aims.
                effect.transform.rotation = Quaternion.LookRotation(GetShootPos(effect));

            }

        }
        else
        {
            Cancel();
        }

        // After 0.96 s of pulling the loop particles start; Begin is called again on every later
        // frame while pulling lasts.
        if (_pulling && (Time.time - _pullingStartTime) >= STRONG_LASER_TIME)
        {
            User.Effect.LanceHandLoopParticles.Begin();
            User.Effect.LanceHandLoopParticles.EffectInstance.GetComponent<Chaser>()
                .ChangeTarget(User.PrimaryHand);
        }

        // The gauge is elapsed pull time over 0.96 s, so 0.48 s gives 0.5, and it passes 1
        // afterwards. It returns to 0 only when not pulling and pulling is enabled.
        if (_pulling)
        {
            UpdateChargeGauge((Time.time - _pullingStartTime) / SlingSkill_DaggerBase.STRONG_LASER_TIME);
        }
        else if(is_enable_shoot==true)
        {
            UpdateChargeGauge(0);
        }
        
    #endregion
    }
    //以下は追加で生成される短剣についての情報
    //発射する短剣の角度と座標を決定します

    private readonly Vector3[] DaggerPos = new Vector3[]
    {
        //半球状に広がった物
        new Vector3(-1.6f, 1.7f, -0.5f),
        new Vector3(0.6f, 2.4f, -0.5f),
        new Vector3(2f,0.5f, -0.5f),
        new Vector3(-0.6f, 2.4f, -0.5f),
        new Vector3(1.6f, 1.7f, -0.5f),
        new Vector3(-2f,0.5f, -0.5f),
        //真ん中のラインの集合体
        new Vector3(-1.2f, 0.6f,0),
        new Vector3(0, 2f, 0),
        new Vector3(-0.8f, 1.5f, 0),
        new Vector3(1.2f, 0.6f, 0),
        new Vector3(0.8f, 1.5f, 0),
        new Vector3(0,1.2f, 0),
};
}
