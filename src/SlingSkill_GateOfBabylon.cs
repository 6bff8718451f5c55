/*
 * While the player pulls, this skill raises a set of dagger effects one at a time around a root
 * object in front of the player, then fires them in shuffled order along the player's facing when
 * released. Pull starts the CreateDagger coroutine. That coroutine can chain CreateExtraDagger
 * while skill time remains or AllSlingSkillManager is in use. Shoot stops both coroutines and runs
 * ShootIce, which launches each dagger with iTween, removes its ground circle, then returns every
 * dagger to a pool and re-arms the flags that Pull and IsPullEnable check. Dagger instances are
 * recycled through CreateEffect and DestroyEffect. PrepareAssets supplies the prefab, the spawn
 * positions and the tuning values, and the element subclasses only swap effect paths.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SlingSkill_GateOfBabylonBase : SlingSkill_Lance
{
    /// <summary>
    /// Defaults only: when the parameter asset is found, PrepareAssets overwrites every one of
    /// these, plus the two dagger counts.
    /// </summary>
    float MAX_HEIGHT = 1.5f;
    float MIN_RANGE = 1;
    float MAX_RANGE = 15;
    float TARGET_HEIGHT = 0.5f;
    float DURATION = 0.4f;
    float SPEED = 0.3f;
    float SHOOT_INTERVAL = 0.02f;
    float EMARGE_DAGGER_INTERVAL = 0.08f;
    float EMARGE_DAGGER_DURATION = 0.4f;
    float FLYING_DISTANCE = 15f;

    /// <summary>
    /// First-wave and extra-wave counts. Their sum sizes the dagger array and caps the pool, e.g.
    /// 12 + 22 = 34 slots with these defaults.
    /// </summary>
    int daggernum = 12;
    int extraDaggerNum = 22;

    // これから作るダガーの回数上限
    public float STRONG_LASER_TIME;
    
    // shootメソッドが複数回発生するのを防止
    bool is_enable_shoot = true;
    // CreateDaggerメソッドが複数回発生するのを防止
    bool is_create_dagger = true;
    // ダガー追加モードが複数回発生するのを防止
    bool is_enable_extra = false;

    // ダガーが吐き出された時にシューティングが始まるのを防ぐ(始動位置が終点座標の取得より先なのが原因)
    bool is_first_pull = true;

    // 作られたダガーの数に応じてShoot
    int shoot_num = 0;

    /// <summary>
    /// Pool of inactive dagger instances parked under EffectBuffObj. DestroyEffect fills it and
    /// CreateEffect drains it.
    /// </summary>
    Queue<GameObject> m_EffectBuffer = new Queue<GameObject>();

    // 地面に出現するキラキラするヤツ
    Dictionary<int, EffectBase> m_CircleEffectDic = new Dictionary<int, EffectBase>();

    // ダガーが飛んでいく範囲
    // NOTE: 依存関係を減らすためにハードコーデットする
    UnityEngine.Vector3 xRandomizeRange = UnityEngine.Vector3.zero;
    /// <summary>
    /// Each vector holds a minimum in x and a maximum in y for Random.Range on one axis. All-zero
    /// ranges leave spawn positions unjittered.
    /// </summary>
    UnityEngine.Vector3 yRandomizeRange = UnityEngine.Vector3.zero;
    UnityEngine.Vector3 zRandomizeRange = UnityEngine.Vector3.zero;

    // ダガーの親rootのgameobject
    GameObject effect = null;

    // 光の軌跡
    LinearCurve _curve = null;

    private static Logger _logger = Logging.GetLogger("root.effect-manager");

    /// <summary>
    /// Stays null until Update first sees IsReadyToShoot. GetTargetPos falls back to a point ahead
    /// of the player in that case.
    /// </summary>
    public override ICurve Curve { get { return _curve; } }

    /// <summary>
    /// Creates the root if needed and arms the 20-second lifetime timer on the first pull only.
    /// Starts a dagger wave only after the previous volley has finished, because ShootIce is what
    /// sets is_create_dagger back to true.
    /// </summary>
    public override void Pull()
    {
        // ヒエラルキーにdaggerというオブジェクトを作成
        if (effect == null)
        {
                // UnloadEffect destroys the root. Unity's == null is true for destroyed objects,
                // so a later pull rebuilds the root here.
                effect = new GameObject("Dagger");
        }

        if (is_first_pull)
        {
            ShootLimit(effect);
            is_first_pull = false;
        }

        if (is_create_dagger)
        {
            StartCoroutine("CreateDagger");
            is_create_dagger = false;
            // The charge start time is reset only when a new wave begins. The gauge and the
            // strong-charge check in Update measure from this time.
            _pullingStartTime = UnityEngine.Time.time;
        }
        _pulling = true;
        // Cleared so that CreateDagger may start the extra wave once more during this pull.
        is_enable_extra = false;

        User.Effect.BladePulling.Begin();
        User.Effect.BladePulling.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
    }

    /// <summary>
    /// True from the start of ShootIce until it finishes, or until UnloadEffect resets the count.
    /// </summary>
    public override bool DontFinishSlingSkill { get { return shoot_num >= 1; } }

    // call every update
    public override bool IsPullEnable()
    {
        // False from Shoot until ShootIce completes, so a new pull cannot begin while a volley is
        // still in flight.
        return is_enable_shoot;
    }

    public override bool ShowEndPoint { get { return false; } }

    /// <summary>
    /// Returns the curve's end point, or FLYING_DISTANCE along the player's facing when no curve
    /// exists yet. GetShootPos uses this.
    /// </summary>
    UnityEngine.Vector3 GetTargetPos()
    {
        if (Curve == null)
        {
            return User.CacheTrans.position + User.CacheTrans.forward.normalized * FLYING_DISTANCE;
        }
        else
        {
            // 終着地点
            return Curve.Evaluate(1);
        }
    }

    UnityEngine.Vector3 GetShootDirection()
    {
        // 方向
        return User.CacheTrans.forward.normalized;
    }

    /// <summary>
    /// Aligns the root with the player and makes sure the buffer object and the prefab exist. Then,
    /// for each first-wave slot, it spawns a dagger and waits EMARGE_DAGGER_INTERVAL, e.g. 12 ×
    /// 0.08 = 0.96 s. Finally it may start the extra wave.
    /// </summary>
    IEnumerator CreateDagger()
    {
        // daggerの位置をプレイヤーの位置に合わせる
        effect.transform.position = User.CacheTrans.position;
        effect.transform.rotation = Quaternion.LookRotation(GetShootDirection());

        // UnloadEffect destroys this object, and DestroyEffect parents pooled daggers under it, so
        // it is recreated here.
        if (EffectBuffObj == null)
        {
            EffectBuffObj = new GameObject("IceDaggerBuffObj");
        }
        if (m_EffectPrefab == null)
        {
            LoadEffect(DAGGER_PATH);
        }

        for (int i = 0; i < daggernum; i++)
        {
            // A slot is filled only while the pool holds instances. LoadEffect pre-fills the pool
            // through DestroyEffect.
            if (m_EffectBuffer.Count > 0)
            {
                // Slots that still hold a dagger are skipped, and so is their wait. A wave
                // therefore only fills gaps.
                if (dagger[i] == null) {
                    dagger[i] = CreateEffect(DAGGER_PATH, DaggerPos[i], Quaternion.identity, rangeRandomize: true);
                    EmergeDagger(new Vector3(0, 0, 1), dagger[i]);
                    yield return new WaitForSeconds(EMARGE_DAGGER_INTERVAL);
                }
            }
            if (i >= daggernum)
            {
                yield break;
            }
        }

        // The extra wave starts at most once per pull. Pull, Shoot and Update clear
        // is_enable_extra again.
        if (!is_enable_extra)
        {
            if (User.Status.SkillTime > 0 || AllSlingSkillManager.I.IsUsing)
            {
                UnityEngine.Debug.Log("[GOB:y] Start CreateExtraDagger");
                StartCoroutine("CreateExtraDagger");
                is_enable_extra = true;
            }
        }
    }

    /// <summary>
    /// Fills slots daggernum through daggernum + extraDaggerNum − 1 from extraDaggerPos. It waits
    /// EMARGE_DAGGER_INTERVAL × SlingSkill_Lance.MAX_HEIGHT between daggers, the same per-dagger
    /// term used in STRONG_LASER_TIME.
    /// </summary>
    IEnumerator CreateExtraDagger()
    {
        // daggerの位置をプレイヤーの位置に合わせる
        effect.transform.position = User.CacheTrans.position;
        effect.transform.rotation = Quaternion.LookRotation(GetShootDirection());

        for (int i = 0; i < extraDaggerNum; i++)
        {
            dagger[daggernum + i] = CreateEffect(DAGGER_PATH, extraDaggerPos[i], Quaternion.identity, rangeRandomize: true);
            EmergeDagger(new Vector3(0, 0, 1), dagger[daggernum + i]);
            yield return new WaitForSeconds(EMARGE_DAGGER_INTERVAL * SlingSkill_Lance.MAX_HEIGHT);
            if (i >= extraDaggerNum)
            {
                yield break;
            }
        }
        UnityEngine.Debug.Log("[GoB:y] Create Extra end");
    }

    /// <summary>
    /// Static, so one empty onupdate callback is created once and shared by every instance's
    /// lifetime tween.
    /// </summary>
    static Action<float> ddc;

    /// <summary>
    /// ダガーの残存時間制限
    /// </summary>
    void ShootLimit(GameObject obj)
    {
        if (ddc == null) { ddc = (t) => { }; }

        // Tweens a dummy value from 0 to 20 over 20 seconds on obj. On completion, UnloadEffect
        // tears down the pool, root and daggers. Pull calls this only once, so the timer runs from
        // the first pull.
        iTween.ValueTo(
        obj,
        new Hashtable
        {
            {"name", "shootlimit"},
            {"from", 0f},
            {"to", 20f},
            {"time", 20f},
            {"onupdate", ddc},
            {"oncomplete", (Action)(() =>
                {
                    // Unity's bool conversion is false for a destroyed object, so nothing is
                    // unloaded when the root is already gone.
                    if (obj)
                    {
                        UnloadEffect();
                    }
                })}
        });
    }

    /// <summary>
    /// ダガーが指定箇所に出てくるだけのアニメーション
    /// </summary>
    void EmergeDagger(Vector3 dir, GameObject obj)
    {
        Transform objTransform = obj.transform;
        // Over EMARGE_DAGGER_DURATION, the tween places a ground circle at the dagger when it
        // starts. On each update it adds dir × t × 0.1 to the local position, where t is eased
        // from 0 to the duration. Movement accumulates frame by frame, e.g. 0.04 units per frame
        // near the end with the defaults.
        iTween.ValueTo(
            obj.gameObject,
            new Hashtable
            {
                {"name", "emerge"},
                {"from", 0f},
                {"to", EMARGE_DAGGER_DURATION},
                {"time", EMARGE_DAGGER_DURATION},
                {"onstart", (Action)(() =>
                        {
                            var effect = CreateEmergeDaggerCircle(obj.transform.position, dir);
                            effect.transform.position = objTransform.position;
                            // Parented under the root so the circle follows it and is destroyed
                            // with it.
                            effect.transform.parent = this.effect.transform;
                            // Dictionary.Add throws if this instance's key is still present. A
                            // dagger's circle entry must therefore be removed, by ShootIce, before
                            // that dagger emerges again.
                            m_CircleEffectDic.Add(obj.GetInstanceID(), effect);
                        })},
                {"onupdate", (Action<float>)(t =>
                        {
                            objTransform.localPosition += dir * t * .1f;
                        })},
                {"easetype", iTween.EaseType.easeOutBack}
            });
    }

    /// <summary>
    /// 出現箇所の光
    /// </summary>
    EffectBase CreateEmergeDaggerCircle(UnityEngine.Vector3 pos, UnityEngine.Vector3 dir)
    {
        // Spawns the circle through EffectManager at pos, oriented to face dir.
        var effect = EffectManager.I.CreateEffect(CIRCLE_PATH, pos);
        effect.transform.rotation = Quaternion.LookRotation(dir);
        EffectBase eff = effect.GetComponent<EffectBase>();
        return effect;
    }

    void AdjustParticleScale(EffectBase eff, float scale)
    {
        // Multiplies each child particle system's start size by scale and switches it to local
        // simulation space, so its particles move with the effect.
        ParticleSystem[] pss = eff.GetComponentsInChildren<ParticleSystem>();
        if (pss != null && pss.Length > 0)
        {
            foreach (ParticleSystem ps in pss)
            {
                ps.startSize *= scale;
                ps.simulationSpace = ParticleSystemSimulationSpace.Local;
            }
        }
    }

    /// <summary>
    /// Called on release. Ends the hand particles, stops both spawn coroutines, blocks new pulls
    /// and fires whatever daggers currently exist.
    /// </summary>
    public override void Shoot(ICurve curve, int? randomSeed)
    {
        User.Effect.LanceHandParticles.End();
        User.Effect.LanceHandLoopParticles.End();
        _pulling = false;

        // The string overload of StopCoroutine only stops coroutines that were started by name,
        // which is how both spawn coroutines are started.
        StopCoroutine("CreateDagger");
        StopCoroutine("CreateExtraDagger");
        is_enable_extra = false;

        is_enable_shoot = false;

        if (effect != null)
        {
            //一列に並んだダガーを飛ばすコルーチン
            StartCoroutine(ShootIce(dagger));
        }
    }


    /// <summary>
    /// One volley. It launches every non-null dagger in random order, SHOOT_INTERVAL apart, and
    /// waits DURATION so the last flight finishes. It then recycles all slots and circles and
    /// re-arms the pull flags. With the defaults, 34 daggers take 34 × 0.02 + 0.4 = 1.08 s.
    /// </summary>
    IEnumerator ShootIce(GameObject[] bulletobj)
    {
        //生産したダガーのカウントにプラス1
        shoot_num += 1;

        // ダガーを発射するタイミングをランダムにする
        System.Random rand = new System.Random();
        // Orders by random keys to shuffle. Only the local copy is reordered, so the dagger field
        // keeps its slot order for recycling.
        bulletobj = bulletobj.OrderBy(x => rand.Next()).ToArray();

        // 作ったダガー分だけ回して、ダガーを放つ
        foreach (GameObject obj in bulletobj)
        {
            if (obj != null)
            {
                // The wait below runs only after a real dagger, so empty slots cost no time.
                ShootDagger(GetShootDirection(), obj);
                // 地面にできる光
                if (m_CircleEffectDic.ContainsKey(obj.GetInstanceID()))
                {
                    UnityEngine.Object.Destroy(m_CircleEffectDic[obj.GetInstanceID()].gameObject);
                    m_CircleEffectDic[obj.GetInstanceID()] = null;
                    m_CircleEffectDic.Remove(obj.GetInstanceID());
                }

                yield return new WaitForSeconds(SHOOT_INTERVAL);
            }
        }

        // Lets the last dagger's DURATION-long tween end before the daggers are pooled.
        yield return new WaitForSeconds(DURATION);

        for (int i = 0; i < dagger.Length; i++)
        {
            // Deactivates each dagger and parks it in the pool. Clearing the slot lets the next
            // CreateDagger fill it again.
            DestroyEffect(dagger[i]);
            dagger[i] = null;
        }

        // 地面に放つ光の消去
        foreach (KeyValuePair<int, EffectBase> kvp in m_CircleEffectDic)
        {
            // Removes circles that are still left, e.g. those whose dagger slot was emptied before
            // launch.
            UnityEngine.Object.Destroy(kvp.Value.gameObject);
        }
        m_CircleEffectDic.Clear();

        // Resetting these three lets the next pull start a fresh wave.
        shoot_num = 0;
        is_enable_shoot = true;
        is_create_dagger = true;
        yield break;
    }


    void ShootDagger(Vector3 dir, GameObject bulletobj)
    {
            UnityRandomLottery lottery = new UnityRandomLottery();
            // Plays the cut sound only when the lottery draw is true, so not every dagger plays
            // it.
            if (lottery.TrueOrNot(50)) {
                    Sounds.I.PlayBattleSE(Sounds.I.BattleSE.Player_AttackCut);
            }
        SlingSkillBullet bullet = bulletobj.GetComponent<SlingSkillBullet>();
        Transform bulletTransform = bulletobj.transform;

        // Each frame the dagger moves by dir × FLYING_DISTANCE × t × SPEED, with t eased by
        // easeInOutBack from 0 to DURATION. With the defaults at t = 0.4 that is 15 × 0.4 × 0.3 =
        // 1.8 units per frame. Movement stops once the dagger's y is below 0.
        iTween.ValueTo(
            bulletobj,
            new Hashtable
            {
                {"name", "shoot"},
                {"from", 0f},
                {"to", DURATION},
                {"time", DURATION},
                {"onupdate", (Action<float>)(t =>
                        {
                            if (bulletTransform.position.y >= 0.0f) {
                                bulletTransform.position += dir * FLYING_DISTANCE * t*SPEED;
                            }
                        })},
                {"easetype", iTween.EaseType.easeInOutBack}
            });
    }


    Vector3 GetShootPos(GameObject obj)
    {
        // Vector from the dagger to the curve's end point.
        return GetTargetPos() - obj.transform.position;
    }

    public override void Cancel()
    {
        User.Effect.BladePulling.End();
    }

    /// <summary>
    /// Full teardown: cancels the blade effect, ends the hand particles and unloads daggers without
    /// calling Resources.UnloadUnusedAssets.
    /// </summary>
    public override void Finish()
    {
        Cancel();
        User.Effect.LanceHandParticles.End();
        User.Effect.LanceHandLoopParticles.End();
        UnloadEffect();
    }

    /// <summary>
    /// Fails on an empty path. Succeeds at once when a prefab is already held. Otherwise it takes
    /// m_DaggerAssetPrefab from PrepareAssets and builds daggernum + extraDaggerNum instances, each
    /// with repaired shaders and a collision handler, and pools them.
    /// </summary>
    bool LoadEffect(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            _logger.LogWarning("The effect path is null or empty.");
            return false;
        }
        if (m_EffectPrefab != null)
        {
            return true;
        }

        m_EffectPrefab = m_DaggerAssetPrefab;
        if (m_EffectPrefab != null)
        {
            for (int i = 0; i < daggernum + extraDaggerNum; i++)
            {
                GameObject obj = Instantiate(m_EffectPrefab) as GameObject;
                RepairShaders(obj);

                SlingSkillBullet bullet = obj.GetComponent<SlingSkillBullet>();
                bullet.OnCollidedEvent = (StageObjectBase enemy) =>
                {
                    // Hits are ignored while charging, so daggers hovering during a pull deal no
                    // damage.
                    if (_pulling)
                        return;
                    int attackPower = Mathf.RoundToInt(GetAttackPower());
                    int attrAttackPower = Mathf.RoundToInt(GetAttrAttackPower());
                    var op = CreateSkillDamageOperation(enemy, attackPower, attrAttackPower, GetAttribute(), null);

                    var var_attr = GetMultipleAttributesAttackPowers();
                    // When multi-attribute powers exist, that operation replaces the
                    // single-attribute one.
                    if (var_attr != null)
                    {
                        op = CreateMultipleAttrSkillDamageOperation(enemy, attackPower, var_attr);
                    }

                    if (enemy != null && !enemy.IsDead)
                    {
                        EffectManager.I.CreateEffect(BULLET_PATH, bullet.transform.position);
                        enemy.Operator.ExecuteOperations(op);
                    }
                    // The bullet is cleared on every collision, including when the enemy is null
                    // or dead.
                    bullet.Clear();
                };

                if (obj != null)
                {
                    DestroyEffect(obj);
                }
            }

            _logger.LogDebug("The effect '{0}' loaded.", path);
            return true;
        }
        _logger.LogWarning("Effect '{0}' not found.", path);
        return false;
    }

    /// <summary>
    /// シェーダーを補正する.
    /// </summary>
    void RepairShaders(GameObject obj)
    {
        // Re-resolves each shared material's shader by name with Shader.Find. Shared materials are
        // used by every renderer that references them.
        MeshRenderer[] renderers = obj.GetComponentsInChildren<MeshRenderer>();
        if (renderers != null)
        {
            foreach (MeshRenderer mr in renderers)
            {
                Material[] materials = mr.sharedMaterials;
                if (materials != null)
                {
                    foreach (Material mat in materials)
                    {
                        mat.shader = Shader.Find(mat.shader.name);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Destroys pooled objects, the root, the buffer object and the daggers, and drops the prefab
    /// reference so the next CreateEffect reloads it. Passing true also calls
    /// Resources.UnloadUnusedAssets.
    /// </summary>
    void UnloadEffect(bool unload_option = false)
    {
        while (m_EffectBuffer.Count > 0)
        {
            var buffer_obj = m_EffectBuffer.Dequeue();
            if (buffer_obj != null)
            {
                Destroy(buffer_obj);
            }

            m_EffectBuffer.Clear();
        }

        if (m_EffectPrefab != null)
        {
            // With the prefab cleared, the next CreateEffect calls LoadEffect and rebuilds the
            // pool.
            m_EffectPrefab = null;
        }

        // ダガーも消す
        if (effect != null)
        {
            Destroy(effect);
        }

        // ダガー生成用オブジェクトも消す
        if (effect != null)
        {
            Destroy(EffectBuffObj);
        }

        // ダガーも消す
        if (dagger != null)
        {
            foreach (GameObject d in dagger)
            {
                Destroy(d);
            }
        }

        shoot_num = 0;

        if (unload_option)
        {
            Resources.UnloadUnusedAssets();
        }
    }


    /// <summary>
    /// Returns a pooled instance if one exists, otherwise a new one. Returns null when the prefab
    /// cannot be loaded. Position is jittered per axis when rangeRandomize is true.
    /// </summary>
    GameObject CreateEffect(string effect_path, Vector3 position, Quaternion rotation, bool rangeRandomize = false)
    {
        if (m_EffectPrefab == null && !LoadEffect(effect_path))
        {
            return null;
        }

        if (rangeRandomize)
        {
            position = new UnityEngine.Vector3(
                position.x + UnityEngine.Random.Range(xRandomizeRange.x, xRandomizeRange.y),
                position.y + UnityEngine.Random.Range(yRandomizeRange.x, yRandomizeRange.y),
                position.z + UnityEngine.Random.Range(zRandomizeRange.x, zRandomizeRange.y)
            );
        }

        if (m_useRandomRotation)
        {
            // Turns the dagger 180° about Y and rolls it by a random angle about Z.
            rotation *= UnityEngine.Quaternion.Euler(0f, 180f, UnityEngine.Random.Range(0f,360f));
        }

        Transform daggerTransform = null;
        
        // A pooled instance treats position as an offset from the root. A fresh instance is placed
        // at position in world space, and assigning its parent keeps that world position.
        if (m_EffectBuffer.Count > 0)
        {
            GameObject buffer_effect = m_EffectBuffer.Dequeue();
            buffer_effect.transform.parent = effect.transform;
            buffer_effect.transform.localPosition = position;
            buffer_effect.transform.localRotation = Quaternion.identity;
            buffer_effect.SetActive(true);

            // The rotation is applied to the child named "dagger", while the pooled root keeps
            // identity local rotation.
            daggerTransform = buffer_effect.transform.Find("dagger");
            if (daggerTransform != null) 
            {
                daggerTransform.localRotation = rotation;
            }

            return buffer_effect;
        }

        GameObject obj = Instantiate(m_EffectPrefab, position, Quaternion.identity) as GameObject;
        obj.transform.parent = effect.transform;
        daggerTransform = obj.transform.Find("dagger");
        if (daggerTransform != null) 
        {
            daggerTransform.localRotation = rotation;
        }

        if (obj == null)
        {
            return null;
        }

        if (m_EffectBuffer == null)
        {
            m_EffectBuffer = new Queue<GameObject>();
        }

        return obj;
    }

    /// <summary>
    /// Null is ignored. The object is reset under EffectBuffObj and deactivated. It is queued only
    /// while the pool is below daggernum + extraDaggerNum, so surplus objects stay inactive outside
    /// the queue.
    /// </summary>
    void DestroyEffect(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        Transform objTransform = obj.transform;
        objTransform.parent = EffectBuffObj.transform;
        objTransform.position = UnityEngine.Vector3.zero;
        objTransform.rotation = Quaternion.identity;
        objTransform.localScale = UnityEngine.Vector3.one;
        obj.SetActive(false);

        if (m_EffectBuffer.Count < daggernum + extraDaggerNum)
        {
            m_EffectBuffer.Enqueue(obj);
        }
    }

    /// <summary>
    /// Returns false on any missing asset. A failed registration also unregisters effects first.
    /// Tuning is read only when the parameter asset exists.
    /// </summary>
    public override bool PrepareAssets()
    {
        var circleObj = AssetMap.GetAsset<GameObject>("circle");

        if (null == circleObj) return false;
        if (!EffectManager.I.RegisterEffect(circleObj, CIRCLE_PATH, 12))
        {
            UnprepareAssets();
            return false;
        }

        var daggerObj = AssetMap.GetAsset<GameObject>("dagger");
        if (null == daggerObj) return false;

        m_DaggerAssetPrefab = daggerObj;
        // Runs before the counts are read below, so the pool is sized from the counts current at
        // this moment.
        LoadEffect(DAGGER_PATH);

        var impactObj = AssetMap.GetAsset<GameObject>("impact");
        if (null == impactObj) return false;
        if (!EffectManager.I.RegisterEffect(impactObj, BULLET_PATH, 12))
        {
            UnprepareAssets();
            return false;
        }

        m_parameter = AssetMap.GetAsset<GOBParameter>(ParameterKey);
        if (m_parameter != null)
        {
            UnityEngine.Debug.Log("[GoB:y] Loading parameters from Asset");

            MAX_HEIGHT = m_parameter.GetFloatParam("MAX_HEIGHT");
            MIN_RANGE = m_parameter.GetFloatParam("MIN_RANGE");
            MAX_RANGE = m_parameter.GetFloatParam("MAX_RANGE");
            TARGET_HEIGHT = m_parameter.GetFloatParam("TARGET_HEIGHT");
            DURATION = m_parameter.GetFloatParam("DURATION");
            SPEED = m_parameter.GetFloatParam("SPEED");
            SHOOT_INTERVAL = m_parameter.GetFloatParam("SHOOT_INTERVAL");
            EMARGE_DAGGER_INTERVAL = m_parameter.GetFloatParam("EMARGE_DAGGER_INTERVAL");
            EMARGE_DAGGER_DURATION = m_parameter.GetFloatParam("EMARGE_DAGGER_DURATION");
            FLYING_DISTANCE = m_parameter.GetFloatParam("FLYING_DISTANCE");
            daggernum = m_parameter.GetIntParam("DAGGER_NUM");
            extraDaggerNum = m_parameter.GetIntParam("EXTRA_DAGGER_NUM");
            // Charging counts as strong after the time both waves take to emerge, matching the
            // waits in CreateDagger and CreateExtraDagger.
            STRONG_LASER_TIME = EMARGE_DAGGER_INTERVAL * daggernum + EMARGE_DAGGER_INTERVAL * extraDaggerNum * SlingSkill_Lance.MAX_HEIGHT;
            DaggerPos = m_parameter.GetVector3ArrayParam("DAGGER_POSITIONS");
            extraDaggerPos = m_parameter.GetVector3ArrayParam("EXTRA_DAGGER_POSITIONS");
            // Reallocated to match the loaded counts, which drops references held in the previous
            // array.
            dagger = new GameObject[daggernum + extraDaggerNum];
            UnityEngine.Vector3[] randomizeRanges = m_parameter.GetVector3ArrayParam("DAGGER_POSITION_RANDOMIZE");
            // Needs at least three vectors (x, y, z ranges). Otherwise jitter keeps its previous
            // ranges.
            if (randomizeRanges != null && randomizeRanges.Length >= 3)
            {
                xRandomizeRange = randomizeRanges[0];
                yRandomizeRange = randomizeRanges[1];
                zRandomizeRange = randomizeRanges[2];
            }
            m_useRandomRotation = m_parameter.GetIntParam("USE_RANDOM_ROTATION") > 0;
        }

        return true;
    }

    /// <summary>
    /// The element subclasses override these paths. The asset keys stay shared.
    /// </summary>
    public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_lightstorm_01"; } }
    protected virtual string BULLET_PATH { get { return "Effects/bullet/bullet_impact/bullet_impact_light"; } }
    protected virtual string DAGGER_PATH { get { return "Effects/SlingSkill/NewDagger/Prefabs/Skill_Dagger_light"; } }
    protected virtual string CIRCLE_PATH { get { return "Effects/SlingSkill/NewDagger/Prefabs/skil_dagger_born"; } }
    protected virtual string ParameterKey { get { return "param"; } }
    protected virtual string BulletImpactKey { get { return "impact"; } }
    protected virtual string DaggerKey { get { return "dagger"; } }
    protected virtual string CircleKey { get { return "circle"; } }

    /// <summary>
    /// Set from m_DaggerAssetPrefab by LoadEffect and cleared by UnloadEffect.
    /// </summary>
    GameObject m_EffectPrefab;
    GameObject EffectBuffObj;
    GameObject m_DaggerAssetPrefab;

    // daggerを作る位置
    UnityEngine.Vector3[] DaggerPos;
    /// <summary>
    /// Extra-wave spawn positions, indexed from 0 for slots after daggernum. Assigned only by
    /// PrepareAssets.
    /// </summary>
    UnityEngine.Vector3[] extraDaggerPos;

    bool m_useRandomRotation;

    // ダガーの配列
    GameObject[] dagger;

    GOBParameter m_parameter;

    /// <summary>
    /// Sizes the dagger array from the default counts and creates the root and the pool holder.
    /// PrepareAssets may resize the array later.
    /// </summary>
    private void Awake()
    {
        STRONG_LASER_TIME = EMARGE_DAGGER_INTERVAL * daggernum + EMARGE_DAGGER_INTERVAL * extraDaggerNum * SlingSkill_Lance.MAX_HEIGHT;
        
        dagger = new GameObject[daggernum + extraDaggerNum];
        effect = new GameObject("DaggerEffect");

        // daggerのオブジェクト回収場所の作成
        EffectBuffObj = new GameObject("IceDaggerBuffObj");

        is_first_pull = true;
        is_create_dagger = true;
    }


    float normalizedGaugeRate;
    /// <summary>
    /// Each frame while ready, rebuilds a flat two-point curve from MIN_RANGE to MAX_RANGE ahead of
    /// the firing point at TARGET_HEIGHT, and turns the root toward the player's facing. Otherwise
    /// it cancels the blade effect.
    /// </summary>
    private void Update()
    {
        if (IsReadyToShoot)
        {
            // キャラの正面からキャラの前方MIN_RANGEの距離までをTARGET_HEIGHTにする。
            UnityEngine.Vector3 v1 = User.WeaponControl.BulletFiringPoint + User.CacheTrans.forward * MIN_RANGE;
            UnityEngine.Vector3 v2 = User.WeaponControl.BulletFiringPoint + User.CacheTrans.forward * MAX_RANGE;
            v1.y = TARGET_HEIGHT;
            v2.y = TARGET_HEIGHT;
            _curve = new LinearCurve(new UnityEngine.Vector3[] { v1, v2 }, -1);


            User.Effect.BladePulling.Begin();
            User.Effect.BladePulling.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);

            if (effect != null) {
                effect.transform.rotation = Quaternion.LookRotation(GetShootDirection());
            }
        }
        else
        {
            Cancel();
        }

        // 大魔法の判定
        if (_pulling && Time.time - _pullingStartTime >= STRONG_LASER_TIME)
        {
            if (User.Status.SkillTime > 0 || AllSlingSkillManager.I.IsUsing)
            {
                User.Effect.LanceHandLoopParticles.Begin();
                User.Effect.LanceHandLoopParticles.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
            }
        }

        if (_pulling && (User.Status.SkillTime > 0 || AllSlingSkillManager.I.IsUsing))
        {
            // SkillBar フィーバー中カットイン
            // Gauge rate is elapsed charge divided by STRONG_LASER_TIME. It passes 1 if charging
            // continues.
            normalizedGaugeRate = (Time.time - _pullingStartTime) / STRONG_LASER_TIME;
            // Example: 0.5 s after the wave starts, with STRONG_LASER_TIME at 1.0, the gauge reads
            // 0.5.
            UpdateChargeGauge(normalizedGaugeRate, false);
        }
        else if (_pulling && User.Status.SkillTime <= 0 && AllSlingSkillManager.I.IsUsing)
        {
            // 最後に貯めているゲージの高さを維持させる
            UpdateChargeGauge(normalizedGaugeRate, false);
        }
        else if (is_enable_shoot)
        {
            // Idle and able to pull, so the gauge reads empty.
            UpdateChargeGauge(0f, false);
        }

        // NOTE: 大魔法中にSKILLの効果時間がキレたとき用
        if (_pulling && User.Status.SkillTime <= 0 && !AllSlingSkillManager.I.IsUsing)
        {
            // 大魔法中のCoroutine止める
            if (is_enable_extra)
            {
                // Stops the extra wave partway once skill time has run out, while the first-wave
                // daggers stay.
                StopCoroutine("CreateExtraDagger");
                is_enable_extra = false;
            }
        }

    }

    /// <summary>
    /// アセットと登録しているエフェクトの登録を解除する
    /// </summary>
    public override void UnprepareAssets()
    {
        // Removes the circle and dagger registrations under this variant's paths.
        EffectManager.I.UnregisterEffect(CIRCLE_PATH);
        EffectManager.I.UnregisterEffect(DAGGER_PATH);
    }
}
/// <summary>
/// Dark element variant. It changes only the four effect paths.
/// </summary>
public class SlingSkill_GateOfBabylonDark : SlingSkill_GateOfBabylonBase
{
    public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_darkstorm_01"; } }
    protected override string BULLET_PATH { get { return "Effects/bullet/bullet_impact/bullet_impact_dark"; } }
    protected override string DAGGER_PATH { get { return "Effects/SlingSkill/NewDagger/Prefabs/Skill_Dagger_dark"; } }
    protected override string CIRCLE_PATH { get { return "Effects/SlingSkill/NewDagger/Prefabs/skil_dagger_born_dark"; } }
}

public class SlingSkill_GateOfBabylonFire : SlingSkill_GateOfBabylonBase
{
    public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_firestorm_01"; } }
    protected override string BULLET_PATH { get { return "Effects/bullet/bullet_impact/bullet_impact_fire"; } }
    protected override string DAGGER_PATH { get { return "Effects/SlingSkill/NewDagger/Prefabs/Skill_Dagger_fire"; } }
    protected override string CIRCLE_PATH { get { return "Effects/SlingSkill/NewDagger/Prefabs/skil_dagger_born_fire"; } }
}

/// <summary>
/// Holy variant. Its paths match the base class defaults.
/// </summary>
public class SlingSkill_GateOfBabylonHoly : SlingSkill_GateOfBabylonBase
{
    public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_lightstorm_01"; } }
    protected override string BULLET_PATH { get { return "Effects/bullet/bullet_impact/bullet_impact_light"; } }
    protected override string DAGGER_PATH { get { return "Effects/SlingSkill/NewDagger/Prefabs/Skill_Dagger_light"; } }
    protected override string CIRCLE_PATH { get { return "Effects/SlingSkill/NewDagger/Prefabs/skil_dagger_born"; } }
}

public class SlingSkill_GateOfBabylonIce : SlingSkill_GateOfBabylonBase
{
    public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_icestorm_01"; } }
    protected override string BULLET_PATH { get { return "Effects/bullet/bullet_impact/bullet_impact_ice"; } }
    protected override string DAGGER_PATH { get { return "Effects/SlingSkill/NewDagger/Prefabs/Skill_Dagger_ice"; } }
    protected override string CIRCLE_PATH { get { return "Effects/SlingSkill/NewDagger/Prefabs/skil_dagger_bornice"; } }
}

public class SlingSkill_GateOfBabylonThunder : SlingSkill_GateOfBabylonBase
{
    public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_thunderstorm_01"; } }
    protected override string BULLET_PATH { get { return "Effects/bullet/bullet_impact/bullet_impact_thunder"; } }
    protected override string DAGGER_PATH { get { return "Effects/SlingSkill/NewDagger/Prefabs/Skill_Dagger_thunder"; } }
    protected override string CIRCLE_PATH { get { return "Effects/SlingSkill/NewDagger/Prefabs/skil_dagger_born_thunder"; } }
}

public class SlingSkill_GateOfBabylonWind : SlingSkill_GateOfBabylonBase
{
    public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_windstorm_01"; } }
    protected override string BULLET_PATH { get { return "Effects/bullet/bullet_impact/bullet_impact_wind"; } }
    protected override string DAGGER_PATH { get { return "Effects/SlingSkill/NewDagger/Prefabs/Skill_Dagger_wind"; } }
    protected override string CIRCLE_PATH { get { return "Effects/SlingSkill/NewDagger/Prefabs/skil_dagger_born_wind"; } }
}
