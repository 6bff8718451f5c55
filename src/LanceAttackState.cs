/*
 * Drives the lance charge attack while the owner runs. OnEnter picks speed and distance from the
 * weapon level. Each OnRunningUpdate then sweeps the owner's sphere from its previous to its
 * current position, damages non-ally objects, and rebounds off the first ally ahead. Repeat hits
 * on enemies are throttled by _lastHitObjects, which stores where the owner stood at each object's
 * last hit and is pruned and refilled after every update. Enemies touched during the charge build
 * up as camera targets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LanceAttackState : WeaponAttackState
{
	// ランス挙動定数

	/// <summary>
	/// ランス高レアリティ突進速度
	/// </summary>
	private const float HIGH_RARITY_SPEED = 34f;

	/// <summary>
	/// ランス中レアリティ突進速度
	/// </summary>
	private const float MIDDLE_RARITY_SPEED = 27.5f;

	/// <summary>
	/// ランス低レアリティ突進速度
	/// </summary>
	private const float LOW_RARITY_SPEED = 23f;

	/// <summary>
	/// ランス高レアリティ突進距離
	/// </summary>
	private const float HIGH_MAX_DISTANCE = 66f;

	/// <summary>
	/// ランス中レアリティ突進距離
	/// </summary>
	private const float MIDDLE_MAX_DISTANCE = 44.4f;

	/// <summary>
	/// ランス低レアリティ突進距離
	/// </summary>
	private const float LOW_MAX_DISTANCE = 34.8f;

	/// <summary>
	/// ランスコンボリンク、自動リンク発動時の突進ボーナス
	/// </summary>
	private const float COMBO_LINK_DISTANCE_RATE = 1.2f;

	/// <summary>
	/// ヒットアタックの間隔
	/// </summary>
	private const float ATTACK_INTERVAL = 3.9f;

	/// <summary>
	/// Per-object record kept in _lastHitObjects, keyed by instance ID; lastHitPosition is the
	/// owner's position when the object was first seen or last damaged, so the hit interval is
	/// measured in distance travelled, not time.
	/// </summary>
	private class HitObject
	{
		public StageObjectBase hitObject;
		public Vector3 lastHitPosition;
	}
	/// <summary>
	/// Set when the owner bounces off an ally in front; cleared on entry, on wall hits and on enemy
	/// hits.
	/// </summary>
	private bool lastHitIsFriend = false;
	
	/// <summary>
	/// Counts repeat hits; a first contact resets it to zero, and any value of one or more selects
	/// LanceHit2 instead of LanceHit.
	/// </summary>
	private int MultiHitCount = 0;

	// カメラ対象
	private HashSet<StageObjectBase> _cameraTargets = new HashSet<StageObjectBase>();

	// 最終ヒット情報
	private Dictionary<int, HitObject> _lastHitObjects = new Dictionary<int, HitObject>();

	/// <summary>
	/// チャージ攻撃に入った
	/// </summary>
	public override void OnEnter()
	{
		// Assigned before base.OnEnter runs; e.g. a High weapon starts at speed 34 with a range of
		// 66.
		RunningInitialSpeed = GetRunningInitialSpeed(this.WeaponSettings.WeaponLevel);
		RunningMaxDistance = GetRunningMaxDistance(this.WeaponSettings.WeaponLevel);
		IsChargeMode = true;
		RunningReboundDistance = 25f;
		RunningReboundSpeed = 15f;

		// Camera targets are only ever added to during the charge, so they must be emptied here.
		_cameraTargets.Clear();

        MultiHitCount = 0;
        lastHitIsFriend = false;
        base.OnEnter();
	}

	protected override void OnHitWall()
	{
		lastHitIsFriend = false;
		// Forgetting earlier contacts means any object still touched after a wall bounce is
		// damaged at once as a fresh hit.
		_lastHitObjects.Clear();
		base.OnHitWall();
	}
    
    private RaycastHit? GetAllyHitInfo(StageObjectBase target)
    {
        Vector3 distance = Owner.CacheTrans.position - Owner.Move.PreviousOrCurrentPosition;
        RaycastHit[] hitInfos = StageObjectUtils.CastToStageObjects(Owner.GetLastSphere(), distance.normalized, distance.magnitude);
        // Dead objects and anything other than the given ally are dropped, and the first remaining
        // cast hit is used.
        var hit = hitInfos
            .Where(x => !x.transform.GetComponent<StageObjectBase>().IsDead)
            .Where(x => x.transform.GetComponent<StageObjectBase>() == target);

        if (hit.Count() > 0)
        {
            RaycastHit h = hit.First();
            // Pushing the contact point out along the normal by the sphere radius gives a centre
            // position that just touches the ally; the point and normal are then flattened so the
            // rebound stays horizontal.
            h.point = h.point + h.normal.normalized * Owner.GetLastSphere().radius;
            h.point = Vector3Utils.ProjectOnPlane(h.point, Vector3.up);
            // 中心向きで修正
            h.normal = new Vector3(h.normal.x, 0f, h.normal.z).normalized;

            return h;
        }
        // Null tells the caller to keep the direction from DirectionForTarget and leave the
        // owner's position unchanged.
        return null;
    }

    private void ProcessHitWithAllies(StageObjectBase[] hitAllies)
    {
        if (hitAllies.Any())
        {
            // Only the first ally found is bounced off, even when several are touched.
            var character = hitAllies.First();
            var reboundDirection = StageObjectUtils.DirectionForTarget(character, Owner);
            // （互換性問題に付きリンクスキルが動くことが最優先）この処理を通過した時は必ず何らかの処理が動くようにする
            if (Vector3.Dot((character.transform.position - Owner.Move.PreviousOrCurrentPosition).normalized, Owner.CacheTrans.forward) > 0f)
            {
                lastHitIsFriend = true;
                var hitInfo = GetAllyHitInfo(character);
                if (hitInfo.HasValue)
                {
                    reboundDirection = hitInfo.Value.normal;
                    Owner.transform.position = hitInfo.Value.point;
                }

                PlayerStartLinkSkillOperation linkSkillOperation = null;
                LinkSkillBase allyLinkSkill = character.gameObject.GetComponent<LinkSkillBase>();
                // A link skill wraps the rebound only when the ally has one and
                // _isLinkSkillExecutable allows it; the rebound then travels as its Other
                // operation.
                if (allyLinkSkill != null && _isLinkSkillExecutable)
                {
                    linkSkillOperation = new PlayerStartLinkSkillOperation();
                    linkSkillOperation.Skill = allyLinkSkill;
                    linkSkillOperation.Character = character as Player;
                }

                // The transform sync goes out with every rebound, so the position snapped from
                // GetAllyHitInfo is sent along with it.
                var sync = new SyncTransformOperation(Owner.CacheTrans);

                ComboCounter counter = character.GetComponent<ComboCounter>();
                // An ally with a live combo gives a combo link, whose speed and distance are also
                // multiplied by 1.2. With speed 15, distance 25 and a bonus of 1, that is speed 18
                // over 30 units, against 15 over 25 otherwise.
                if (counter != null && counter.ComboCount > 0)
                {
                    var comboOperation = new PlayerStartComboLinkOperation
                    {
                        NewDirection = Vector3.Reflect(Owner.Move.MoveDir, reboundDirection),
                        NewSpeed = RunningReboundSpeed * AllyReboundBonus * COMBO_LINK_DISTANCE_RATE,
                        Distance = RunningReboundDistance * AllyReboundBonus * COMBO_LINK_DISTANCE_RATE,
                        HitCharaId = character.Id
                    };
                    
                    if (linkSkillOperation != null)
                    {
                        linkSkillOperation.Other = comboOperation;
                        linkSkillOperation.IsComboLink = true;
                        Owner.Operator.ExecuteOperations(sync, linkSkillOperation);
                    }
                    else
                    {
                        Owner.Operator.ExecuteOperations(sync, comboOperation);
                    }
                }
                else
                {
                    var reboundOperation = new PlayerStartRunningReboundOperation
                    {
                        NewDirection = Vector3.Reflect(Owner.Move.MoveDir, reboundDirection),
                        NewSpeed = RunningReboundSpeed * AllyReboundBonus,
                        Distance = RunningReboundDistance * AllyReboundBonus
                    };
                    
					if (linkSkillOperation != null)
					{
						linkSkillOperation.Other = reboundOperation;
						linkSkillOperation.IsComboLink = false;
						Owner.Operator.ExecuteOperations(sync, linkSkillOperation);
					}
					else
					{
						Owner.Operator.ExecuteOperations(sync, reboundOperation);
					}
                }
            }

            // Any touched ally that is frozen is unfrozen, whether or not it was ahead.
            FrozenStatus freeze = character.GetComponent<FrozenStatus>();
            if (freeze != null && freeze.IsFrozen)
            {
                character.Operator.ExecuteOperations(new ClearFrozenStatusOperation { clear = true });
            }
        }
    }

    private void ProcessHitWithEnemies(StageObjectBase[] hitObjects, StageObjectBase[] hitAllies)
    {
        // Allies are removed, so only enemies and gimmicks take damage.
        var nonAlliesHits = hitObjects.Except(hitAllies);

        bool hitEnemy = false;
        // Remembered so the combo display can animate from the old count to the new one.
        int oldComboCount = 0;

        // コンボ効果を見るために昔のコンボ数を記録する
        if (ComboCounter)
        {
            oldComboCount = ComboCounter.ComboCount;
        }
        
		foreach (var hitObject in nonAlliesHits)
		{
			var id = hitObject.GetInstanceID();
			
			// An object already in contact is hit again only once the owner has moved
			// ATTACK_INTERVAL units from the recorded position. E.g. recorded at 0, a move of 2.0
			// is skipped, while a move of 4.1 hits and moves the record forward.
			if (_lastHitObjects.ContainsKey(id)) {
                float d = (Owner.CacheTrans.position - _lastHitObjects[id].lastHitPosition).magnitude;
                if(d < ATTACK_INTERVAL)
                    continue;

                _lastHitObjects[id].lastHitPosition = Owner.CacheTrans.position;

                MultiHitCount ++;
			}else{
                // Objects missing from _lastHitObjects are new this frame, because the dictionary
                // is refilled only after this method returns.
                MultiHitCount = 0;
			}
			hitEnemy = true;
			
			Singleton<Sounds>.I.PlayBattleSE (Singleton<Sounds>.I.BattleSE.Player_AttackLance);
			if (ComboCounter)
			{
				ComboCounter.AddComboCount(1);
			}

			PlayAttackVoice();
			
			var subAttackInfoList = CreateSubAttackInfoList (1f);
			// Damage is the first attack power rounded to an integer, aimed along the owner's
			// facing as a thrust.
			var attackInfo = new AttackInfo
			{
				Attack = Mathf.RoundToInt (Owner.GetStats().AttackPowers[0]),
				Direction = Owner.CacheTrans.forward,
				Attributes = AttackAttributes.Thrust
			};

			if (hitObject is CharacterBase)
			{
				var character = (CharacterBase)hitObject;
				var directDamage = Owner.CreateDamageOperation
				(
					character,
					attackInfo
                    ,DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE
					,0
					,0
					,subAttackInfoList.ToArray()
				);
				character.Operator.ExecuteOperations(directDamage);
                PlayAttrEffect(subAttackInfoList, character);
			}
			else if (hitObject is StageGimmickBase)
			{
				var gimmick = (StageGimmickBase)hitObject;
				// A gimmick works out its own damage from the attack value, and the operation is
				// built from that result.
				long DamageDealt = gimmick.DamageWithAttack(Owner, System.Convert.ToInt32(attackInfo.Attack), true);
				var directDamage = gimmick.CreateaDamageOperation(Owner, DamageDealt);
				gimmick.Operator.ExecuteOperations(directDamage);
			}
			

			if (EffectPlayer)
            {
                if(MultiHitCount >= 1) {
                    EffectPlayer.PlayEffectOneShot(WeaponAttackEffectID.LanceHit2, hitObject.CacheTrans.position);
                }else{
                    EffectPlayer.PlayEffectOneShot(WeaponAttackEffectID.LanceHit, hitObject.CacheTrans.position);
                }
				EffectPlayer.PlayEffectOneShot(WeaponAttackEffectID.GloveHitMoji, hitObject.CacheTrans.position);
			}
		}

		if (ComboCounter)
		{
			// The hit counter effect and the friend-flag reset run only when at least one enemy
			// was hit this update.
			if (hitEnemy)
			{
                lastHitIsFriend = false;
				GUIManager.GetMenu<Menu_FaceInGame>(false).HitCountEffect(oldComboCount, ComboCounter.ComboCount);
			}
		}
    }

    protected override void OnRunningUpdate()
    {
        Vector3 distance = Owner.CacheTrans.position - Owner.Move.PreviousOrCurrentPosition;

        // スフィアで補うより点キャストで補った方が速度が出ても正確に判定出来る
        var hitInfos = StageObjectUtils.CastToStageObjects(Owner.GetLastSphere(), distance.normalized, distance.magnitude);
        
        var foundCharacters = hitInfos.Select(hit => hit.transform.gameObject).Components<StageObjectBase>().ToArray();
        var alive = foundCharacters.Alive<StageObjectBase>();
        var hitObjects = alive.ToArray();

        // 味方ヒットが無い時はスフィア判定に切り替えてみる
        if (hitObjects.Where(c => c.PlayerType == Owner.PlayerType).Count() == 0)
        {
            foundCharacters = StageObjectUtils.StageObjectsIntersectsWith( Owner.GetSphere() ).ToArray();
            alive = foundCharacters.Alive<StageObjectBase>();
            hitObjects = alive.ToArray();
        }
        var hitAllies = hitObjects
            .Where(c => c.PlayerType == Owner.PlayerType)
            .ToArray();

        // 攻撃を開始する
        ProcessHitWithEnemies(hitObjects, hitAllies);

        // 味方を衝突をチェックする
        ProcessHitWithAllies(hitAllies);
    	
		// Clear old hit objects
		List<int> removedObjects = new List<int>(_lastHitObjects.Count);
		// Objects no longer touched lose their record, so touching them later counts as a first
		// hit again.
		foreach (var lastHitObject in _lastHitObjects)
		{
			if (Array.FindAll(hitObjects, c => c.GetInstanceID() == lastHitObject.Key).Length == 0)
				removedObjects.Add(lastHitObject.Key);
		}
		foreach (var removed in removedObjects)
		{
			_lastHitObjects.Remove(removed);
		}
		
		// Add new hit objects
		foreach (var hitObject in hitObjects)
		{
			if (_lastHitObjects.ContainsKey(hitObject.GetInstanceID()))
				continue;

			// A new contact is stored with the current owner position as the start of its hit
			// interval.
			_lastHitObjects.Add(hitObject.GetInstanceID(), new HitObject
			{
				hitObject = hitObject,
				lastHitPosition = Owner.CacheTrans.position
			});
		}

        // カメラ対象の更新
        _cameraTargets.UnionWith(hitObjects.Where(h => h.PlayerType != Owner.PlayerType));
        // Only non-ally hits join the accumulated set before it is handed to the camera.
        Owner.CameraController.SetTargets(_cameraTargets);
    }

    protected override void BeginRunEffects()
    {
        if (EffectPlayer)
        {
            // Started here and stopped in EndRunEffects with the same IDs, so the trail chosen for
            // the weapon level must match in both.
            EffectPlayer.GetLoopedEffect(WeaponAttackEffectID.RunningDust).Begin();
            EffectPlayer.GetLoopedEffect(WeaponAttackEffectID.LanceCharge).Begin();
            EffectPlayer.GetLoopedEffect(GetTrailEffectID(this.WeaponSettings.WeaponLevel)).Begin();
        }
    }

    protected override void EndRunEffects()
    {
        if (EffectPlayer)
        {
            EffectPlayer.GetLoopedEffect(WeaponAttackEffectID.RunningDust).End();
            EffectPlayer.GetLoopedEffect(WeaponAttackEffectID.LanceCharge).End();
            EffectPlayer.GetLoopedEffect(GetTrailEffectID(this.WeaponSettings.WeaponLevel)).End();
        }
    }

    /// <summary>
    /// Any level other than High or Middle falls to the default branch, giving speed 23 and
    /// distance 34.8.
    /// </summary>
    private static float GetRunningInitialSpeed(WeaponLevel weaponLevel)
    {
        switch(weaponLevel)
        {
        case WeaponLevel.High:
            return HIGH_RARITY_SPEED;
        case WeaponLevel.Middle:
            return MIDDLE_RARITY_SPEED;
        default:
            return LOW_RARITY_SPEED;
        }
    }
    
    private static float GetRunningMaxDistance(WeaponLevel weaponLevel)
    {
        switch(weaponLevel)
        {
        case WeaponLevel.High:
            return HIGH_MAX_DISTANCE;
        case WeaponLevel.Middle:
            return MIDDLE_MAX_DISTANCE;
        default:
            return LOW_MAX_DISTANCE;
        }
    }

    private static WeaponAttackEffectID GetTrailEffectID(WeaponLevel weaponLevel)
    {
        switch(weaponLevel)
        {
        case WeaponLevel.High:
            return WeaponAttackEffectID.LanceTrailLevel3;
        case WeaponLevel.Middle:
            return WeaponAttackEffectID.LanceTrailLevel2;
        default:
            return WeaponAttackEffectID.LanceTrailLevel1;
        }
    }
}
