/*
 * Runs a character's sling dash attack as a state. On entry it counts the attack and, for a player
 * with a transformable weapon, waits for the transform coroutine to finish. It then launches the
 * character on the next fixed update, with speed and distance scaled by sling power and move
 * buffs. FixedUpdate advances the move while _updateMove is set and calls OnRunningStop when the
 * move runs out. Collisions come through OnCollisionDetected, which stops the run, corrects the
 * hit point and sends a response through the owner's Operator: a combo link, a link skill, a
 * rebound, a parry redirect, a booster rebound or an attack. The public Start* methods and
 * ChangeMove take the same parameters those operations carry, and they restart, suspend or
 * redirect the move.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A state bound to a CharacterBase owner, which also receives collision callbacks through
/// OnCollisionDetected; subclasses customise it through the virtual Attack, OnRunningUpdate,
/// OnRunningStop, OnHitWall, OnHitStageObject, OnComboLink and run-effect methods.
/// </summary>
public abstract class WeaponAttackState : State<CharacterBase>, ICollisionDetectorObserver, IComponentInterface
{
    /// <summary>
    /// Static, so one logger is shared by every instance and subclass.
    /// </summary>
    private static Logger _logger = Logging.GetLogger("root.weapon-attack");
    
    /// <summary>
    /// Compared against HitCountLimit on each collision. OnEnterImpl, combo links and opponent hits
    /// reset both counters to zero, so the limit counts hits since the last such reset.
    /// </summary>
    public int HitCount
    {
        get
        {
            return WallHitCount + StageObjectHitCount;
        }
    }
    
    public int WallHitCount { get; private set; }
    
    public int StageObjectHitCount { get; private set; }
    
    /// <summary>
    /// Multiplies rebound speed and distance only when the character hits an ally, for both the
    /// combo-link and the plain-rebound branch. The default 1 leaves them unchanged; 1.5 would turn
    /// the 14/14 rebound into 21/21.
    /// </summary>
    public float AllyReboundBonus = 1f;
    
    /// <summary>
    /// Launch scales these two by sling power and MoveBuff. For example, power 0.8 and MoveBuff 1.1
    /// give speed 29 × 0.8 × 1.1 = 25.52 and distance 24 × 0.8 × 1.1 = 21.12.
    /// </summary>
    protected float RunningInitialSpeed = 29f;
    protected float RunningMaxDistance = 24f;
    /// <summary>
    /// Base values for every rebound kind (wall, reflector, ally, booster); StartRunningRebound
    /// then applies MoveBuff and the per-rebound decay.
    /// </summary>
    protected float RunningReboundSpeed = 14f;
    protected float RunningReboundDistance= 14f;
    /// <summary>
    /// The check runs before the current hit is counted, so with 61 hits already counted the next
    /// collision ends the attack.
    /// </summary>
    protected int HitCountLimit = 60;

    /// <summary>
    /// Set true on each entry and false once LinkSkillImpl has executed a skill, so later ally hits
    /// in the same attack don't build another link skill operation.
    /// </summary>
    protected bool _isLinkSkillExecutable = true;

    /// <summary>
    /// This and the three lookups below go through the component cache on every access instead of
    /// storing a reference.
    /// </summary>
    protected WeaponSettings WeaponSettings
    {
        get
        {
            return Owner.ComponentCache.GetComponent<WeaponSettings>();
        }
    }
    
    protected Sling Sling
    {
        get
        {
            return Owner.ComponentCache.GetComponent<Sling>();
        }
    }
    
    /// <summary>
    /// The ComboCounter and EffectPlayer lookups pass false. Their callers test the result before
    /// use, because a character may lack these components.
    /// </summary>
    protected ComboCounter ComboCounter
    {
        get
        {
            return Owner.ComponentCache.GetComponent<ComboCounter>(false);
        }
    }
    
    protected WeaponAttackEffectPlayer EffectPlayer
    {
        get
        {
            return Owner.ComponentCache.GetComponent<WeaponAttackEffectPlayer>(false);
        }
    }
    
    /// <summary>
    /// Computes (100 + MOVE − REDUCE_MOVE) / 100 and floors it at MinMoveBuffValue. For example,
    /// MOVE 20 and REDUCE_MOVE 10 give 1.1, while REDUCE_MOVE 80 gives 0.2, which is raised to 0.5.
    /// </summary>
    private float MoveBuff
    {
        get
        {
            return Mathf.Max(((100f + Owner.Buff.GetBuffValue(BUFF_TYPE.MOVE)) - Owner.Buff.GetBuffValue(BUFF_TYPE.REDUCE_MOVE)) / 100f, MinMoveBuffValue);
        }
    }

    /// <summary>
    /// When true, the owner's collider is off for the whole state, rebounds decay by 0.95 instead
    /// of 0.9 per rebound, and a move that ends inside another stage object is extended in
    /// FixedUpdate.
    /// </summary>
    protected bool IsChargeMode;

    /// <summary>
    /// The character faces the move direction before the weapon transform plays. OnEnterImpl is
    /// deferred until the transform coroutine completes; the cast to Player is only reached after
    /// HasTransformableWeapon has confirmed the owner is a Player.
    /// </summary>
    public override void OnEnter()
    {
        if (HasTransformableWeapon())
        {
            Owner.CacheTrans.forward = Owner.Move.MoveDir;
            var t = (Owner as Player).WeaponTrans.Trans();
            this.InvokeAfterCoroutine(StartCoroutine(t), () =>
            {
                OnEnterImpl();
            });
        }
        else
        {
            OnEnterImpl();
        }
    }

    /// <summary>
    /// TotalAttackNum counts every attack. MyAttackNum counts only attacks outside co-op or on this
    /// client's own turn.
    /// </summary>
    protected virtual void CountAttackNum()
    {
        if ((!Singleton<CoopManager>.I.IsCoop) || Singleton<CoopManager>.I.IsMyTurn())
        {
            Singleton<BattleManager>.I.achievementParams.MyAttackNum++;
        }
        Singleton<BattleManager>.I.achievementParams.TotalAttackNum++;
    }

    private void OnEnterImpl()
    {
        CountAttackNum();

        if (IsChargeMode)
        {
            // OnExit re-enables the collider under the same condition. Changing IsChargeMode while
            // the state is active would leave the collider off.
            Owner.CacheCollider.enabled = false;
        }

        // Reset so the first rebound of this attack gets the full 1× multiplier (0.9⁰).
        _runningReboundCount = 0;
        // Collisions are ignored and the detector cache is emptied until Launch runs, so nothing
        // touched during the wait for the next physics step is reported.
        Owner.CollisionDetector.SetIgnoreCollisionDetection(true);
        Owner.CollisionDetector.ClearCache();
        // Launch runs only after WaitForFixedUpdate yields. Launch itself returns early if a move
        // already started in the meantime.
        this.InvokeAfterCoroutine(() =>
        {
            this.Launch();
        }, new WaitForFixedUpdate());
        if (Owner.CameraController)
        {
            Owner.CameraController.StartDolly();
        }
        
        // Reset here, after Launch is only scheduled, so the counters are zero before Launch can
        // move the character into anything.
        WallHitCount = 0;
        StageObjectHitCount = 0;

        _isLinkSkillExecutable = true;
    }

    /// <summary>
    /// Mirrors Stop and also clears the movement animator flags, stops the camera dolly and
    /// restores the collider disabled in charge mode.
    /// </summary>
    public override void OnExit()
    {
        if (IsChargeMode)
        {
            Owner.CacheCollider.enabled = true;
        }

        Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("IsMoving"), false);
        Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("AttackWait"), false);
        EndRunEffects();
        Owner.StopRigidbody();
        Owner.FreezeRigidbody();
        AbortKnockBackRebound();
        _updateMove = false;
        if (Owner.CameraController)
        {
            Owner.CameraController.StopDolly();
        }
    }

    /// <summary>
    /// Halts the run without leaving the state. Collision handling calls it before choosing a
    /// response, and StartAttack calls it before attacking.
    /// </summary>
    public void Stop()
    {
        EndRunEffects();
        Owner.StopRigidbody();
        Owner.FreezeRigidbody();
        AbortKnockBackRebound();
        _updateMove = false;
    }

    private void OnDrawGizmos()
    {
        if (_savedInfo == null)
        {
            return;
        }

        foreach (var contact in _savedInfo.Contacts)
        {
            Gizmos.DrawSphere(contact.point, 0.1f);
        }
    }

    /// <summary>
    /// <para>衝突座標・法線の補正。</para>
    /// <para>補正を行った場合は引数 position, normalを更新し、trueを返す。</para>
    /// </summary>
    /// <remarks>
    /// 衝突通知 OnCollisionDetected では、衝突座標・法線の精度向上のため補正を行う。
    /// </remarks>
    /// <param name="go">衝突GameObject</param>
    /// <param name="position">補正座標</param>
    /// <param name="normal">補正法線</param>
    private bool TryFixCollisionPoint(GameObject go, out Vector3 position, out Vector3 normal)
    {
        // Re-casts the owner's sphere from where the current move started, along the move
        // direction, against only the StageObject and Wall layers. Only hits on the collided
        // object are kept, nearest first.
        var sphere = Owner.GetSphere();
        sphere.center = Owner.Move.InitialPosition;
        var moveDir = Owner.Move.MoveDir;
        var layerMask = (1 << Layers.GetLayer("StageObject")) | (1 << Layers.GetLayer("Wall"));
        var stageObjects = StageObjectUtils.CastToGameObjects(sphere, moveDir.normalized, Mathf.Infinity, layerMask).Where(x => x.collider.gameObject == go).OrderBy(x => x.distance);
        if (stageObjects.Count() > 0)
        {
            var stageObject = stageObjects.First();
            // The corrected point is start + direction × hit distance; with start (0,0,0), unit
            // direction (1,0,0) and distance 5 it is (5,0,0). The cast's surface normal replaces
            // the contact normal.
            position = Owner.Move.InitialPosition + moveDir * stageObject.distance;
            normal = stageObject.normal;
            return true;
        }
        // When the cast misses the object, both outputs are zero and the caller keeps the original
        // contact position and normal.
        position = Vector3.zero;
        normal = Vector3.zero;
        return false;
    }

    public void OnCollisionDetected(CollisionDetector detector, CharacterCollisionInfo info)
    {
        _logger.LogDebug("The character `{0}' detects a collision.", Owner);
        // Read before Stop() runs, so the parry branch can reflect along the velocity at the
        // moment of impact.
        var characterVelocity = Vector3.zero;
        if (Owner.rigidbody != null) {
            characterVelocity = Owner.rigidbody.velocity;
        }
        // Requires at least one contact; First() throws on an empty list.
        var firstContact = info.Contacts.First();
        // The normal is flattened onto the horizontal plane, so every reflection below keeps the
        // character moving horizontally.
        Vector3 hitNormal = Vector3Utils.ProjectOnPlane(firstContact.normal, Vector3.up);

        // 壁際ダッシュを無効化する
        if (Vector3.Dot(hitNormal, Owner.Move.MoveDir) >= 0)
        {
            detector.UnmarkObjectAsTouched(info.HitGameObject);
            return;
        }
        
        // Every path below this line, including receiver mode, starts from a halted run.
        Stop();
        
        // 衝突座標・法線の補正
        Vector3 fixedCollisionPoint;
        Vector3 fixedNormal;
        // When the re-cast succeeds, the character snaps to the corrected point and reflections
        // use the corrected, flattened normal.
        if (TryFixCollisionPoint(info.HitGameObject, out fixedCollisionPoint, out fixedNormal))
        {
            Owner.CacheTrans.position = fixedCollisionPoint;
            hitNormal = Vector3Utils.ProjectOnPlane(fixedNormal, Vector3.up);
        }


        
        // 助けオブジェクトである場合の処理
        if (Singleton<CoopManager>.I.CurrentNetworkMode == COOP_NETWORK_MODE.RECEIVER)
        {
            return;
        }
        
        if (HitCount > HitCountLimit)
        {
            // Ends the attack and sends no rebound or other response for this collision.
            FinishAttack();
        }
        else if (info.HitStageObject)
        {
            // Counted before the branches below. The combo-link and opponent branches then reset
            // both counters to zero.
            OnHitStageObject();

            // A stage object with the same PlayerType is treated as an ally.
            if (info.HitStageObject.PlayerType == Owner.PlayerType)
            {
                _logger.LogDebug("The character `{0}' collided with the ally `{1}'.", Owner, info.HitStageObject);
                // Taken after any position correction. It goes first in each batch below, so the
                // sync precedes the movement change.
                var syncTransformOperation_me = new SyncTransformOperation(Owner.CacheTrans);
                
                // Reads the owner's own ComboCounter directly, not through the component cache.
                var computro = Owner.GetComponent<ComboCounter>() != null;
                PlayerStartLinkSkillOperation playerStartLinkSkillOperation = null;

                // link-skill
                // 救助先にスキルリンクがあるか確認
                var linkSkill = info.HitStageObject.gameObject.GetComponent<LinkSkillBase>();
                // The link skill operation wraps whichever movement operation is chosen below,
                // through Other. LinkSkillImpl runs that wrapped operation only after the skill's
                // pause.
                if (linkSkill != null && _isLinkSkillExecutable)
                {
                    playerStartLinkSkillOperation = new PlayerStartLinkSkillOperation();
                    playerStartLinkSkillOperation.Skill = linkSkill;
                    playerStartLinkSkillOperation.Character = info.HitStageObject as Player;
                }

                var ally_computro = info.HitStageObject.GetComponent<ComboCounter>();
                // A combo link needs a ComboCounter on both characters and a positive combo on the
                // ally; otherwise the character does a plain rebound off the ally.
                if (computro && ally_computro != null && ally_computro.ComboCount > 0)
                {
                    OnComboLink();
                    var playerStartComboLinkOperation = new PlayerStartComboLinkOperation();
                    // Reflect computes v − 2(v·n)n. For move (1,0,0) and normal (−0.6,0,0.8) this
                    // gives (0.28,0,0.96).
                    playerStartComboLinkOperation.NewDirection = Vector3.Reflect(Owner.Move.MoveDir, hitNormal);
                    playerStartComboLinkOperation.NewSpeed = RunningReboundSpeed * AllyReboundBonus;
                    playerStartComboLinkOperation.Distance = RunningReboundDistance * AllyReboundBonus;
                    // The ally is sent by id, and ComboLinkImpl looks it up again through
                    // StageObjectManager.
                    playerStartComboLinkOperation.HitCharaId = info.HitStageObject.Id;

                    if (playerStartLinkSkillOperation != null)
                    {
                        playerStartLinkSkillOperation.Other = playerStartComboLinkOperation;
                        playerStartLinkSkillOperation.IsComboLink = true;
                        Owner.Operator.ExecuteOperations(
                            syncTransformOperation_me,
                            playerStartLinkSkillOperation);
                    }
                    else
                    {
                        Owner.Operator.ExecuteOperations(
                            syncTransformOperation_me,
                            playerStartComboLinkOperation);
                    }
                    
                    // Resetting after a combo link restarts the HitCountLimit count.
                    StageObjectHitCount = 0;
                    WallHitCount = 0;
                }
                else
                {
                    var playerStartRunningReboundOperation = new PlayerStartRunningReboundOperation();
                    playerStartRunningReboundOperation.NewDirection = Vector3.Reflect(Owner.Move.MoveDir, hitNormal);
                    playerStartRunningReboundOperation.NewSpeed = RunningReboundSpeed * AllyReboundBonus;
                    playerStartRunningReboundOperation.Distance = RunningReboundDistance * AllyReboundBonus;

                    if (playerStartLinkSkillOperation != null)
                    {
                        playerStartLinkSkillOperation.Other = playerStartRunningReboundOperation;
                        playerStartLinkSkillOperation.IsComboLink = false;
                        Owner.Operator.ExecuteOperations(
                            syncTransformOperation_me,
                            playerStartLinkSkillOperation);
                    }
                    else
                    {
                        Owner.Operator.ExecuteOperations(
                            syncTransformOperation_me,
                            playerStartRunningReboundOperation);
                    }
                }
                // 相手に状態異常が掛かっていたら解除させる
                FrozenStatus frozenStatus = info.HitStageObject.GetComponent<FrozenStatus>();
                if (frozenStatus != null && frozenStatus.IsFrozen == true)
                {
                    Debug.Log("[FrozenStatus:b]Clear Target Frozen status");
                    info.HitStageObject.Operator.ExecuteOperations(new ClearFrozenStatusOperation() { clear = true });
                }
            }
            else if (info.HitStageObject.GetComponent<Reflector>())
            {
                _logger.LogDebug("The character `{0}' collided with the opponent `{1}' as reflector.", Owner, info.HitStageObject);
                var syncTransformOperation = new SyncTransformOperation(Owner.CacheTrans);
                var playerStartRunningReboundOperation = new PlayerStartRunningReboundOperation();
                playerStartRunningReboundOperation.NewDirection = Vector3.Reflect(Owner.Move.MoveDir, hitNormal);
                playerStartRunningReboundOperation.NewSpeed = RunningReboundSpeed;
                playerStartRunningReboundOperation.Distance = RunningReboundDistance;
                Owner.Operator.ExecuteOperations(
                    syncTransformOperation,
                    playerStartRunningReboundOperation);
                if (EffectPlayer)
                {
                    this.EffectPlayer.PlayEffectOneShot(WeaponAttackEffectID.WallRebound, firstContact.point);
                }
            }
            else if (info.HitStageObject.GetComponent<AttributeParry>())
            {
                AttributeParry attribueParry = info.HitStageObject.GetComponent<AttributeParry>();
                Vector3 parryMoveDir;
                // With Override, ParryRot is used as the direction vector itself. In the other
                // branches it is treated as Euler angles that rotate the velocity direction at
                // impact or the current facing.
                if (attribueParry.m_dirType == AttributeParry.ParryDirType.Override)
                {
                    //向きが固定
                    parryMoveDir = attribueParry.ParryRot;
                }
                else if (Owner.rigidbody != null)
                {
                    //当たった時の軌道から跳ね返り
                    parryMoveDir = Quaternion.Euler(attribueParry.ParryRot) * characterVelocity.normalized;
                }
                else
                {
                    //当たった時の向きから跳ね返り
                    parryMoveDir = Quaternion.Euler(attribueParry.ParryRot) * Owner.CacheTrans.forward;
                }
                // The rate multiplies the current speed in ChangeMove. Multiply uses SpeedRate
                // directly. Override solves for current + SpeedRate: with current 10 and SpeedRate
                // 5 the rate is 1.5, giving 15.
                float changeSpeedRate = 1f;
                if (attribueParry.m_velocityType == AttributeParry.ParryVelType.Multiply)
                {
                    //倍率で変更する
                    changeSpeedRate = attribueParry.SpeedRate;
                }
                else if (attribueParry.m_velocityType == AttributeParry.ParryVelType.Override &&
                         Owner.Move.CurrentSpeed > 0.0001f)
                {
                    //既存に倍率を付けて変更する
                    changeSpeedRate = ((attribueParry.SpeedRate + Owner.Move.CurrentSpeed) / Owner.Move.CurrentSpeed);
                }

                // MinSpeed raises the rate to at least MinSpeed / current; with current 10 and
                // MinSpeed 12, a rate of 1 becomes 1.2. The 0.0001 guards avoid dividing by a
                // near-zero speed, and in that case the rate stays at 1 or the Multiply value.
                if (Owner.Move.CurrentSpeed > 0.0001f && attribueParry.MinSpeed > .0f)
                {
                    float changeMinSpeed = attribueParry.MinSpeed / Owner.Move.CurrentSpeed;
                    changeSpeedRate = Mathf.Max(changeSpeedRate, changeMinSpeed);
                }

                var syncOp = new SyncTransformOperation(Owner.CacheTrans);
                PlayerChangeMoveOperation playerMoveOP = new PlayerChangeMoveOperation()
                {
                    SpeedRate = changeSpeedRate,
                    MoveDir = parryMoveDir
                };

                // ChangeMove scales both the speed and the target distance by the rate and turns
                // the character to the new direction.
                Owner.Operator.ExecuteOperations(
                    syncOp,
                    playerMoveOP);
            }
            else
            {
                _logger.LogDebug("The character `{0}' collided with the opponent `{1}'.", Owner, info.HitStageObject);

                // 二回反射しないように collider を無効化する
                Owner.CollisionDetector.SetIgnoreCollisionDetection(true);

                var syncTransformOperation = new SyncTransformOperation(Owner.CacheTrans);
                var playerStop = new PlayerStopOperation();
                var playerStartAttackOperation = new PlayerStartAttackOperation();
                playerStartAttackOperation.HitNormal = hitNormal;
                playerStartAttackOperation.MainTarget = info.HitStageObject;
                // Stop and attack go in one batch after the transform sync. StartAttack passes
                // Attack a callback that re-enables the detection disabled above.
                Owner.Operator.ExecuteOperations(
                    syncTransformOperation,
                    playerStop,
                    playerStartAttackOperation);

                // Hitting an opponent resets both counters, so the hit limit restarts.
                StageObjectHitCount = 0;
                WallHitCount = 0;
            }
        }
        else if (info.HitGameObject.GetComponent<BoosterCollider>())
        {
            _logger.LogDebug("The character `{0}' collided with the gimmick `{1}'.", Owner, info.HitGameObject);

            OnHitWall();
            var syncTransformOperation = new SyncTransformOperation(Owner.CacheTrans);
            var playerStartRunningReboundOperation = new PlayerStartRunningReboundOperation();
            var booster = info.HitGameObject.GetComponent<BoosterCollider>().Owner.Parameter as BoosterParameter;
            float rate = 1;
            if (booster != null)
            {
                if (Singleton<BattleManager>.I.victoryOrDefeatCondition.isVictory)
                    rate = booster.VictoryRate;
                else
                    rate = booster.ReflectRate;
            }
            playerStartRunningReboundOperation.NewDirection = Vector3.Reflect(Owner.Move.MoveDir, hitNormal);
            playerStartRunningReboundOperation.NewSpeed = RunningReboundSpeed * rate;
            playerStartRunningReboundOperation.Distance = RunningReboundDistance * rate;
            Owner.Operator.ExecuteOperations(
                syncTransformOperation,
                playerStartRunningReboundOperation);
            if (EffectPlayer)
            {
                this.EffectPlayer.PlayEffectOneShot(WeaponAttackEffectID.WallRebound, firstContact.point);
            }
            // Plays the booster's "push" animation on the booster's owner after the rebound has
            // been issued.
            info.HitGameObject.GetComponent<BoosterCollider>().Owner.GetComponent<Animation>().Play("push");
        }
        else
        {
            // Any other object is treated as a plain wall: the hit is counted, and the character
            // rebounds with the base values and the wall rebound effect.
            _logger.LogDebug("The character `{0}' collided with the wall `{1}'.", Owner, info.HitGameObject);

            OnHitWall();
            var syncTransformOperation = new SyncTransformOperation(Owner.CacheTrans);
            var playerStartRunningReboundOperation = new PlayerStartRunningReboundOperation();
            playerStartRunningReboundOperation.NewDirection = Vector3.Reflect(Owner.Move.MoveDir, hitNormal);
            playerStartRunningReboundOperation.NewSpeed = RunningReboundSpeed;
            playerStartRunningReboundOperation.Distance = RunningReboundDistance;
            Owner.Operator.ExecuteOperations(
                syncTransformOperation,
                playerStartRunningReboundOperation);
            if (EffectPlayer)
            {
                this.EffectPlayer.PlayEffectOneShot(WeaponAttackEffectID.WallRebound, firstContact.point);
            }
        }
    }

    /// <summary>
    /// Overrides should call the base so the wall hits feeding HitCount are still counted.
    /// </summary>
    protected virtual void OnHitWall()
    {
        WallHitCount++;
        Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Player_Rebound);
    }
    
    protected virtual void OnHitStageObject()
    {
        StageObjectHitCount++;
    }

    /// <summary>
    /// Increments the combo-link achievement counter and then takes over the other counter's combo.
    /// The caller must ensure this character has a ComboCounter; ComboLinkImpl checks this first.
    /// </summary>
    public void InheritComboCountFrom(ComboCounter otherComboCounter)
    {
        Singleton<BattleManager>.I.achievementParams.CurrentComboLinkNum++;
        int orgCount = this.ComboCounter.ComboCount;
        this.ComboCounter.InheritComboCount(otherComboCounter);
        int newCount = this.ComboCounter.ComboCount;
        _logger.LogDebug("The character `{0}' inherits the combo count from the character `{1}' and its combo count is increased from {2} to {3}.", Owner, otherComboCounter.name, orgCount, newCount);
    }

    public void Launch()
    {
        // Guards against a second launch when a rebound or another move has already started the
        // run before the deferred call arrives.
        if (_updateMove)
        {
            return;
        }

        Owner.CollisionDetector.ClearCache();
        // Detection is re-enabled only after the cache is cleared, so hits from before the launch
        // are not reported again.
        Owner.CollisionDetector.SetIgnoreCollisionDetection(false);
        if (EffectPlayer)
        {
            this.EffectPlayer.PlayEffectOneShot(WeaponAttackEffectID.Dash, Owner.CacheTrans.position);
        }
        
        BeginRunEffects();
        // Sling power is clamped to 0..1, so 1.3 behaves as 1 and a negative value gives a
        // zero-speed launch.
        var power = Mathf.Clamp01(Sling.Power);
        var newSpeed = this.RunningInitialSpeed * power * this.MoveBuff;
        var distance = this.RunningMaxDistance * power * this.MoveBuff;
        Owner.Move.StartMove(newSpeed, distance);
        Owner.UnfreezeRigidbody();
        Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("IsMoving"), true);

        _updateMove = true;
    }

    /// <summary>
    /// False for non-player owners; OnEnter relies on this before casting the owner to Player.
    /// </summary>
    protected bool HasTransformableWeapon()
    {
        var player = Owner as Player;
        return player != null && player.WeaponTrans.CanTrans;
    }

    /// <summary>
    /// The base Attack calls the callback immediately. Overrides take over when collision detection
    /// comes back on.
    /// </summary>
    public void StartAttack(StageObjectBase mainTarget, Vector3 hitNormal)
    {
        Stop();
        Attack(mainTarget, hitNormal, () =>
        {
            Owner.CollisionDetector.SetIgnoreCollisionDetection(false);
        });
    }

    /// <summary>
    /// MoveBuff applies first, then a decay of 0.9^(n−1), or 0.95^(n−1) in charge mode, for the nth
    /// rebound of this attack. For example, the third normal wall rebound with MoveBuff 1 moves at
    /// 14 × 0.81 = 11.34. Combo links also come through here and increase the count.
    /// </summary>
    public void StartRunningRebound(Vector3 newDirection, float newSpeed, float distance)
    {
        newSpeed *= MoveBuff;
        distance *= MoveBuff;
        _runningReboundCount++;
        float m;
        if (IsChargeMode)
        {
            m = Mathf.Pow(0.95f, _runningReboundCount - 1);
        }
        else
        {
            m = Mathf.Pow(0.9f, _runningReboundCount - 1);
        }
        newSpeed *= m;
        distance *= m;
        _logger.LogDebug("Running rebound count: {0}, x{1}", _runningReboundCount, m);
        // Any running knock-back tween is stopped first, so it cannot keep overwriting the
        // velocity of this new move.
        AbortKnockBackRebound();
        if (AnimatorHashes.GetHash("ReboundType") != -361667032)
        {
            Owner.CacheAnimator.SetInteger(AnimatorHashes.GetHash("ReboundType"), 0);
        }
        if (AnimatorHashes.GetHash("Rebound") != 305345442)
        {
            Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Rebound"), true);
        }

        BeginRunEffects();
        // The facing and MoveDir are both set to the new direction before StartMove, because later
        // collision reflections read MoveDir.
        Owner.CacheTrans.rotation = Quaternion.LookRotation(newDirection);
        Owner.Move.MoveDir = newDirection;
        Owner.Move.StartMove(newSpeed, distance);
        Owner.UnfreezeRigidbody();
        _updateMove = true;
    }
    
    /// <summary>
    /// Moves through an iTween value from 0 to 1 instead of Move.StartMove, so _updateMove is
    /// cleared and FixedUpdate leaves the velocity alone. MoveBuff scales both speed and duration.
    /// A backward rebound faces against newDirection while still moving along it.
    /// </summary>
    public void StartKnockBackRebound(Vector3 newDirection, float newSpeed, float duration, bool reboundsBackward)
    {
        newSpeed *= MoveBuff;
        duration *= MoveBuff;
        _updateMove = false;
        AbortKnockBackRebound();
        Owner.CacheAnimator.SetInteger(AnimatorHashes.GetHash("ReboundType"), !reboundsBackward ? 1 : -1);
        Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Rebound"), true);
        BeginRunEffects();
        Owner.CacheTrans.rotation = Quaternion.LookRotation(newDirection * (!reboundsBackward ? 1f : -1f));
        Owner.Move.MoveDir = newDirection;
        Owner.UnfreezeRigidbody();
        Owner.Move.StoreMove();
        var table = new Hashtable();
        // The fixed name lets AbortKnockBackRebound stop this tween. Stop, OnExit,
        // StartRunningRebound and ChangeMove all call AbortKnockBackRebound.
        table["name"] = KNOCK_BACK_REBOUND_TWEEN_NAME;
        table["from"] = 0f;
        table["to"] = 1f;
        table["time"] = duration;
        table["onupdate"] = (Action<float>)(t =>
        {
            // Velocity is set each tween update to direction × speed × the path's x value. That
            // factor starts at 1.0 at t = 0 and falls along KNOCK_BACK_REBOUND_PATH toward 0.35.
            Owner.CacheRigidbody.velocity = newDirection * newSpeed * iTween.PointOnPath(KNOCK_BACK_REBOUND_PATH, t).x;
        });
        table["oncomplete"] = (Action)(() =>
        {
            Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Rebound"), false);
            // When the tween completes, the attack ends and the turn finishes.
            FinishAttack();
        });
        iTween.ValueTo(Owner.gameObject, table);
    }

    /// <summary>
    /// Scales the current speed and the target distance by the same rate. For example, rate 1.5
    /// with speed 10 and distance 20 gives 15 and 30.
    /// </summary>
    public void ChangeMove(float speedRate, Vector3 moveDir)
    {
        var newSpeed = Owner.Move.CurrentSpeed * speedRate;
        var distance = Owner.Move.TargetDistance * speedRate;
        AbortKnockBackRebound();
        BeginRunEffects();
        Owner.CacheTrans.rotation = Quaternion.LookRotation(moveDir);
        Owner.Move.MoveDir = moveDir;
        Owner.Move.StartMove(newSpeed, distance);
        Owner.UnfreezeRigidbody();
        _updateMove = true;
    }

    public void AbortKnockBackRebound()
    {
        if (AnimatorHashes.GetHash("Rebound") != 305345442)
        {
            Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Rebound"), false);
        }
        // Stops the tween started by StartKnockBackRebound, found by its shared name.
        iTween.StopByName(Owner.gameObject, KNOCK_BACK_REBOUND_TWEEN_NAME);
    }

    /// <summary>
    /// Runs when the hit limit is exceeded, when a knock-back tween completes and when
    /// OnRunningStop uses its default. All three operations go in one batch.
    /// </summary>
    public void FinishAttack()
    {
        // The transform sync goes first, so the attack ends where it stopped on every peer.
        var syncTransformOperation = new SyncTransformOperation(Owner.CacheTrans);
        var characterStateOperation = new CharacterStateOperation();
        var finishTurnOperation = new FinishTurnOperation();
        Owner.Operator.ExecuteOperations(
            syncTransformOperation,
            characterStateOperation,
            finishTurnOperation);
    }

    public void StartComboLink(Vector3 newDirection, float newSpeed, float distance, int hit_chara_id)
    {
        // The achievement flag is set at once, before the coroutine's pause and rebound have run.
        StartCoroutine(ComboLinkImpl(newDirection, newSpeed, distance, hit_chara_id));

        Singleton<BattleManager>.I.achievementParams.ComboLinkSucceeded = true;
    }

    public void StartLinkSkill(Operation other, LinkSkillBase skill, Player character)
    {
        StartCoroutine(LinkSkillImpl(other, skill, character));
    }

    /// <summary>
    /// Sequence: start the pose, freeze, wait 0.5 s, pause the stage gimmicks, execute the skill,
    /// wait StopTime, resume the gimmicks, restore movement, then run the wrapped movement
    /// operation.
    /// </summary>
    IEnumerator LinkSkillImpl(Operation other, LinkSkillBase skill, Player character)
    {
        //アニメーション
        PlayLinkSkillMotion(character, skill, true);

        //移動フラグ off
        bool prevUpdateMove = _updateMove;
        // Saved so that only a character that was moving before the link skill resumes moving.
        _updateMove = false;

        // ストップ
        Owner.StopRigidbody();

        Owner.FreezeRigidbody();
        Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("IsMoving"), false);

        yield return new WaitForSeconds(0.5f);

        foreach (StageGimmick stageGimmick in StageObjectManager.I.StageGimmicks)
        {
            // ギミックのアニメーション停止
            if (stageGimmick)
            {
                stageGimmick.ExecLinkSkill();
            }
        }

        // リンクスキル実行
        skill.Owner = Owner;
        skill.Character = character;
        skill.Execute();
        // Cleared only after Execute. An ally hit during the first 0.5 s wait could still build
        // another link skill operation.
        _isLinkSkillExecutable = false;

        // 0.6 s is used when the skill has no Parameter; otherwise the skill's own StopTime sets
        // the pause.
        float stopTime = 0.6f;
        if (skill.Parameter != null)
        {
            //プレイヤーの方は演出時間を調整できるようにする
            stopTime = skill.Parameter.StopTime;
        }
        yield return new WaitForSeconds(stopTime);

        foreach (StageGimmick stageGimmick in StageObjectManager.I.StageGimmicks)
        {
            // ギミックのアニメーション再生
            if (stageGimmick)
            {
                stageGimmick.EndLinkSkill();
            };
        }

        //移動フラグ on
        _updateMove = prevUpdateMove;

        // 移動再開
        Owner.UnfreezeRigidbody();

        Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("IsMoving"), true);

        // 移動Operation実行
        Owner.Operator.ExecuteOperations(other);

        //アニメーション停止
        PlayLinkSkillMotion(character, skill, false);
    }

    /// <summary>
    /// リンクスキルの再生。クラス名、性別により再生先が変わる
    /// </summary>
    /// <param name="character">リンクスキルを使用する対象</param>
    /// <param name="skill">スキルクラス</param>
    /// <param name="isPlay">true=再生、false=停止</param>
    private void PlayLinkSkillMotion(Player character, LinkSkillBase skill, bool isPlay)
    {
        // Chooses one of four animator bools: support when className is "StatusLinkSkill", attack
        // otherwise, and male or female from Parameter.IsMan. The same bool is set to isPlay at
        // start and cleared at the end.
        if (skill.className != "StatusLinkSkill" && character.Parameter.IsMan)
        {  // 男性キャラの攻撃
            character.CacheAnimator.SetBool(AnimatorHashes.GetHash("IsLinkSkillMaleAttack"), isPlay);
        }
        else if (skill.className != "StatusLinkSkill" && !character.Parameter.IsMan)
        {// 女性キャラの攻撃
            character.CacheAnimator.SetBool(AnimatorHashes.GetHash("IsLinkSkillFemaleAttack"), isPlay);
        }
        else if (skill.className == "StatusLinkSkill" && character.Parameter.IsMan)
        {// 男性キャラのサポート
            character.CacheAnimator.SetBool(AnimatorHashes.GetHash("IsLinkSkillMaleSupport"), isPlay);
        }
        else if (skill.className == "StatusLinkSkill" && !character.Parameter.IsMan)
        {// 女性キャラのサポート
            character.CacheAnimator.SetBool(AnimatorHashes.GetHash("IsLinkSkillFemaleSupport"), isPlay);
        }
        else
        {// その他の場合は男性キャラの攻撃に
            character.CacheAnimator.SetBool(AnimatorHashes.GetHash("IsLinkSkillMaleAttack"), isPlay);
        }
    }

    /// <summary>
    /// Collision detection stays off and the character is frozen for the whole pause. The stage
    /// animators are disabled, the combo is inherited, the camera zooms in, then everything is
    /// restored before the rebound starts.
    /// </summary>
    IEnumerator ComboLinkImpl(Vector3 newDirection, float newSpeed, float distance, int hit_chara_id)
    {
        Owner.CollisionDetector.SetIgnoreCollisionDetection(true);
        bool prevUpdateMove = _updateMove;
        _updateMove = false;

        Owner.StopRigidbody();
        Owner.FreezeRigidbody();
        
        // バギーカーが掃除機から離れないようにするため、一旦モーションを止める
        StageObjectManager.I.DisableAllAnimators();

        // Looks the ally up again by the id carried in the operation and reads its ComboCounter
        // directly.
        CharacterBase hit_chara = StageObjectManager.I.GetCharacter(hit_chara_id);
        var allyComboCounter = hit_chara.GetComponent<ComboCounter>();
        if (this.ComboCounter && allyComboCounter)
        {
            InheritComboCountFrom(allyComboCounter);
        }
        
        // コンボリンク成功音再生
        Player player = Owner as Player;
        if (player)
        {
            player.Sound.PlayComboLinkVoice();
		}

        NewBattleCamera battle_camera = Singleton<BattleManager>.I.BattleCamera;
        ChaseCameraController chaseCameraController = battle_camera.GetComponent<ChaseCameraController>();
        float org_distance = battle_camera.Distance;
        float timer = 0;

        if (EffectPlayer)
        {
            this.EffectPlayer.PlayEffectOneShot(WeaponAttackEffectID.ComboLink_Hand, Vector3.zero);
            this.EffectPlayer.PlayEffectOneShot(WeaponAttackEffectID.ComboLink_Floor, Vector3.zero);
        }
        // Lerp clamps its t, so the zoom-in ends at exactly 6 units closer. With deltaTime 0.05
        // the offset goes 2, 4, 6 and then stays at 6 until the loop exits.
        while (timer <= 0.15f)
        {
            timer += Time.deltaTime;
            float diff = Mathf.Lerp(0, 6, timer / 0.15f);
            chaseCameraController.Distance = org_distance - diff;
            yield return null;
        }

        yield return new WaitForSeconds(0.45f);
            
        // Setting Distance to null drops the chase controller's distance override after the 0.45 s
        // hold.
        chaseCameraController.Distance = null;

        StageObjectManager.I.EnableAllAnimators();

        Owner.CollisionDetector.ClearCache();
        Owner.CollisionDetector.SetIgnoreCollisionDetection(false);
        _updateMove = prevUpdateMove;

        // A zero speed or distance, as a wrapped link skill may pass, leaves the character
        // standing instead of starting a rebound.
        if (newSpeed > 0 && distance > 0)
        {
            Owner.UnfreezeRigidbody();
            StartRunningRebound(newDirection, newSpeed, distance);
        }
        
        timer = 0;
        // The zoom-back starts from the battle camera's current distance and lerps to the distance
        // saved before the zoom-in, over 0.3 s.
        float zoom_distance = battle_camera.Distance;
        float zoom_out_speed = 0.3f;
        while (timer <= zoom_out_speed)
        {
            timer += Time.deltaTime;
            float normal_distance = Mathf.Lerp(zoom_distance, org_distance, timer / zoom_out_speed);
            battle_camera.Distance = normal_distance;
            yield return null;
        }
    }

    /// <summary>
    /// Runs only while _updateMove is set. OnRunningUpdate runs before UpdateMove, which returns
    /// false once the move is finished.
    /// </summary>
    protected virtual void FixedUpdate()
    {
        if (_updateMove)
        {
            OnRunningUpdate();
            bool continueMoving = this.Owner.Move.UpdateMove();
            if (!continueMoving)
            {
                // In charge mode, a move that ends while overlapping any other stage object is
                // kept going at speed 20 with 1.5 more target distance, so the character doesn't
                // stop inside that object.
                if (IsChargeMode && StageObjectUtils.StageObjectsIntersectsWith(Owner.GetSphere()).Any(stageObj => stageObj != Owner))
                {
                    Owner.Move.CurrentSpeed = 20f;
                    Owner.Move.TargetDistance += 1.5f;
                }
                else
                {
                    _updateMove = false;
                    OnRunningStop();
                }
                // Cleared when a move finishes, so the victory slowdown measures time from the
                // first step of a run with no enemies alive.
                m_VictoryTime = null;
            }
            else if (!StageObjectUtils.Alive(StageObjectUtils.Enemies(StageObjectManager.I.Characters)).Any())
            {
                // Once no enemies are alive, each step multiplies the speed by 0.95 raised to the
                // seconds since that moment. Two seconds in, the per-step factor is 0.9025, and it
                // compounds over steps.
                if (!m_VictoryTime.HasValue)
                {
                    m_VictoryTime = Time.time;
                }
                Owner.Move.CurrentSpeed *= Mathf.Pow(0.95f, Time.time - m_VictoryTime.Value);
            }
        }
    }
    
    /// <summary>
    /// Overrides must call activateCollisionDetection or re-enable detection themselves; otherwise
    /// detection stays off after an opponent hit.
    /// </summary>
    protected virtual void Attack(StageObjectBase mainTarget, Vector3 hitNormal, Action activateCollisionDetection)
    {
        if (activateCollisionDetection != null)
        {
            activateCollisionDetection();
        }
    }

    protected virtual void OnRunningUpdate()
    {
    }
    
    /// <summary>
    /// By default, a finished move ends the attack and the turn.
    /// </summary>
    protected virtual void OnRunningStop()
    {
        FinishAttack();
    }
    
    protected virtual void BeginRunEffects()
    {
        if (EffectPlayer)
        {
            this.EffectPlayer.GetLoopedEffect(WeaponAttackEffectID.RunningTrail).Begin();
            this.EffectPlayer.GetLoopedEffect(WeaponAttackEffectID.RunningDust).Begin();
        }
    }
    
    protected virtual void EndRunEffects()
    {
        if (EffectPlayer)
        {
            this.EffectPlayer.GetLoopedEffect(WeaponAttackEffectID.RunningTrail).End();
            this.EffectPlayer.GetLoopedEffect(WeaponAttackEffectID.RunningDust).End();
        }
    }
    
    protected virtual void OnComboLink()
    {
    }

    protected void PlayAttackVoice()
    {
        var player = Owner as Player;
        if (player)
        {
            player.Sound.PlayAttackVoice();
        }
    }

    /// <summary>
    /// A player owner gets one entry for each AttackAttributes value with a non-zero attribute
    /// power. A HumanEnemy owner gets at most one entry, for its first attribute and only if that
    /// attribute isn't physical. Any other owner gets an empty list.
    /// </summary>
    protected List<AttackInfo> CreateSubAttackInfoList(float final_damage_multiplier = 1.0f)
    {
        var sub_attack_info_list = new List<AttackInfo>();
        var playerOwner = Owner as Player;
        if (playerOwner != null)
        {
            foreach (AttackAttributes attr in Enum.GetValues(typeof(AttackAttributes)))
            {
                var attack = playerOwner.AttributeParam.GetAttributes(attr);
                if (attack != 0)
                {
                    AttackInfo attackInfo = new AttackInfo();
                    attackInfo.Attack = attack;
                    attackInfo.Attributes = attr;
                    attackInfo.FinalDamageMultiplier = final_damage_multiplier;
                    sub_attack_info_list.Add(attackInfo);
                }
            }
        }
        else
        {
            var enemyOwner = Owner as HumanEnemy;
            if (enemyOwner != null)
            {
                var attr = enemyOwner.attributes[0];
                if (!DamageUtils.IsPhysicalAttack(attr))
                {
                    AttackInfo attackInfo = new AttackInfo();
                    attackInfo.Attack = enemyOwner.AttributeAttackPower;
                    attackInfo.Attributes = attr;
                    attackInfo.FinalDamageMultiplier = final_damage_multiplier;
                    sub_attack_info_list.Add(attackInfo);
                }
            }
        }
        return sub_attack_info_list;
    }

    /// <summary>
    /// Nothing plays without an EffectPlayer, even though the effects go through Owner.Effect. An
    /// enemy is skipped for any attribute it resists with a positive value.
    /// </summary>
    protected void PlayAttrEffect(List<AttackInfo> sub_attack_info_list, CharacterBase character)
    {
        if (EffectPlayer != null)
        {
            if (character.Status.DefenseUP)
            {
                Owner.Effect.PlayDefenseEffect(character);
            }

            foreach (var sub_attack_info in sub_attack_info_list)
            {
                var resistance = character.AttackResistPatam.GetResistance(sub_attack_info.Attributes);
                if (character.PlayerType == PLAYER_TYPE.ENEMY && resistance > 0)
                {
                    continue;
                }

                Owner.Effect.PlayAttributeEffect(sub_attack_info.Attributes, character.CacheTrans.position, resistance);

                // 味方の属性耐性は無視して、通常属性の耐性を表示する
                if (character.PlayerType == PLAYER_TYPE.PLAYER)
                {
                    // A player target also gets a second effect with a fixed resistance of −25.
                    Owner.Effect.PlayAttributeEffect(sub_attack_info.Attributes, character.CacheTrans.position, -25);
                }
            }
        }
    }

    /// <summary>
    /// Notifies every component on this GameObject that implements ICharacterAttackMotionHandler,
    /// in the order GetComponents returns them.
    /// </summary>
    protected void NotifyAttackMotionStart()
    {
        foreach (var behaviour in GetComponents(typeof(ICharacterAttackMotionHandler)))
        {
            var handler = (ICharacterAttackMotionHandler)behaviour;
            handler.OnCharacterAttackMotionStarting();
        }
    }

    protected void NotifyAttackMotionEnd()
    {
        foreach (var behaviour in GetComponents(typeof(ICharacterAttackMotionHandler)))
        {
            var handler = (ICharacterAttackMotionHandler)behaviour;
            handler.OnCharacterAttackMotionEnded();
        }
    }
    
    /// <summary>
    /// The floor that MoveBuff applies.
    /// </summary>
    private const float MinMoveBuffValue = 0.5f; // 停止しないように、最低値を定義しておく
    /// <summary>
    /// Gates FixedUpdate's movement and makes Launch a no-op while set. Stop, OnExit, knock-back
    /// rebounds and the link pauses clear it.
    /// </summary>
    private bool _updateMove;
    /// <summary>
    /// Counts rebounds since OnEnterImpl and sets the decay exponent in StartRunningRebound.
    /// </summary>
    private int _runningReboundCount;
    private const string KNOCK_BACK_REBOUND_TWEEN_NAME = "knock_back_rebound";
    /// <summary>
    /// Only the x values matter: they are the velocity factor the knock-back tween samples from t =
    /// 0 to t = 1.
    /// </summary>
    private static readonly Vector3[] KNOCK_BACK_REBOUND_PATH = new Vector3[]
    {
        new Vector3(1.00f, 0, 0),
        new Vector3(0.65f, 0, 0),
        new Vector3(0.50f, 0, 0),
        new Vector3(0.35f, 0, 0),
    };
    private CharacterCollisionInfo _savedInfo;
    /// <summary>
    /// Null while enemies remain; otherwise holds Time.time from when none were first found alive
    /// during the current move.
    /// </summary>
    private float? m_VictoryTime;
}
