/*
 * Runs a human's lance charge. On entry it turns on charge mode and sets the running speed and
 * distance from the weapon level. On each running update it sweeps the owner's sphere over the
 * distance moved since the previous position and acts on the living stage objects it finds.
 * Non-allies are struck once per contact, because the previous update's hits are kept and skipped.
 * The first ally ahead makes the owner rebound. Looped dust, charge and trail effects begin and
 * end with the run.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SRPG;

public class HumanNormalLanceState : WeaponAttackState
{
	/// <summary>
	/// Running speed and distance for each weapon level, returned by the two getters below.
	/// </summary>
	private const float HIGH_RARITY_SPEED = 34f;

	private const float MIDDLE_RARITY_SPEED = 27.5f;

	private const float LOW_RARITY_SPEED = 23f;

	private const float HIGH_MAX_DISTANCE = 55f;

	private const float MIDDLE_MAX_DISTANCE = 37f;

	private const float LOW_MAX_DISTANCE = 29f;

    /// <summary>
    /// Set when the charge rebounds off an ally ahead; cleared on entry, on a wall hit and when a
    /// new non-ally is hit.
    /// </summary>
    private bool lastHitIsFriend;
	/// <summary>
	/// Every non-ally hit since OnEnter; the whole set, not just this update's hits, is handed to
	/// the camera controller each update.
	/// </summary>
	private HashSet<StageObjectBase> _cameraTargets = new HashSet<StageObjectBase> ();
    /// <summary>
    /// Objects found by the previous running update; a non-ally still in it is skipped, so one that
    /// stays inside the sweep over several frames takes a single hit.
    /// </summary>
    private HashSet<StageObjectBase> _lastHitObjects = new HashSet<StageObjectBase>();
	public override void OnEnter ()
	{
		// Per-level values are set and the hit sets cleared before base.OnEnter runs; for example
		// WeaponLevel.Middle gives speed 27.5 and distance 37.
		this.RunningInitialSpeed = HumanNormalLanceState.GetRunningInitialSpeed (this.WeaponSettings.WeaponLevel);
		this.RunningMaxDistance = HumanNormalLanceState.GetRunningMaxDistance (this.WeaponSettings.WeaponLevel);
		this.IsChargeMode = true;
		this._cameraTargets.Clear ();
        this._lastHitObjects.Clear();
        this.lastHitIsFriend = false;
		base.OnEnter ();
	}

	protected override void Attack (StageObjectBase mainTarget, Vector3 hitNormal, Action completionHandler)
	{
	}

    /// <summary>
    /// Forgetting the previous hits lets a target still touching the owner after a wall bounce be
    /// hit again on the next update.
    /// </summary>
    protected override void OnHitWall()
    {
        this.lastHitIsFriend = false;
        this._lastHitObjects.Clear();
        base.OnHitWall();
    }

    /// <summary>
    /// Sweeps the last sphere again over this frame's movement and returns the first hit on the
    /// given living target, or null; the point is pushed out by the sphere radius and the normal
    /// flattened, e.g. (0.6, 0.8, 0) becomes (1, 0, 0).
    /// </summary>
    private RaycastHit? GetAllyHitInfo(StageObjectBase target)
    {
        var movementRange = Owner.CacheTrans.position - Owner.Move.PreviousOrCurrentPosition;
        var hits = StageObjectUtils.CastToStageObjects(Owner.GetLastSphere(), movementRange.normalized, movementRange.magnitude);
        var results = hits.Where(x => !x.transform.GetComponent<StageObjectBase>().IsDead)
            .Where(x => x.transform.GetComponent<StageObjectBase>() == target);
        if (results.Count() > 0)
        {
            var res = results.First();
            
            res.point = res.point + res.normal.normalized * Owner.GetLastSphere().radius;
            res.point = Vector3Utils.ProjectOnPlane(res.point, Vector3.up);
            res.normal = new Vector3(res.normal.x, 0, res.normal.z).normalized;
            return res;
        }
        return null;
    }

	/// <summary>
	/// Only the first ally in the array counts, and only if it lies ahead of the owner's facing as
	/// seen from the previous position; an ally behind is ignored.
	/// </summary>
	private void ProcessHitWithAllies (StageObjectBase[] hitAllies)
	{
		if (hitAllies.Any ()) {
			StageObjectBase ally = hitAllies.First ();
			Vector3 normal = StageObjectUtils.DirectionForTarget (ally, this.Owner);
		    if (Vector3.Dot((ally.transform.position - Owner.Move.PreviousOrCurrentPosition).normalized, Owner.CacheTrans.forward) > 0)
		    {
                this.lastHitIsFriend = true;
                var prevHitInfo = GetAllyHitInfo(ally);
                if (prevHitInfo != null)
                {
                    // When the sweep finds the ally, its flattened normal replaces the
                    // DirectionForTarget direction and the owner is moved to the pushed-out
                    // contact point.
                    normal = prevHitInfo.Value.normal;
                    this.Owner.transform.position = prevHitInfo.Value.point;
                }
                var op = new SyncTransformOperation(this.Owner.CacheTrans);
                var cc = ally.GetComponent<ComboCounter>();

                // Moving along (1, 0, 0) into a normal of (-1, 0, 0) reflects to (-1, 0, 0); any
                // vertical part is then zeroed.
                var newDirection = Vector3.Reflect(this.Owner.Move.MoveDir, normal);
                newDirection.y = 0f;
                // An ally with a running combo turns the bounce into a combo link carrying the
                // ally's Id; otherwise a plain rebound is sent, both scaled by AllyReboundBonus.
                if (cc != null && cc.ComboCount > 0)
                {
                    this.Owner.Operator.ExecuteOperations(op, new PlayerStartComboLinkOperation
                    {
                        NewDirection = newDirection,
                        NewSpeed = this.RunningReboundSpeed * this.AllyReboundBonus,
                        Distance = this.RunningReboundDistance * this.AllyReboundBonus,
                        HitCharaId = ally.Id
                    });
                }
                else
                {
                    this.Owner.Operator.ExecuteOperations(op, new PlayerStartRunningReboundOperation
                    {
                        NewDirection = newDirection,
                        NewSpeed = this.RunningReboundSpeed * this.AllyReboundBonus,
                        Distance = this.RunningReboundDistance * this.AllyReboundBonus
                    });
                }
		    }
		}
	}

	/// <summary>
	/// Non-allies are hitObjects minus allies; each one not hit on the previous update plays sound
	/// and voice, adds one combo and takes a thrust along the owner's forward.
	/// </summary>
	private void ProcessHitWithEnemies (StageObjectBase[] hitObjects, StageObjectBase[] hitAllies)
	{
		IEnumerable<StageObjectBase> hitEnemies = hitObjects.Except (hitAllies);
		bool hitSomeone = false;
		int lastCombo = 0;
		if (this.ComboCounter) {
			lastCombo = this.ComboCounter.ComboCount;
		}
		foreach (StageObjectBase hitObject in hitEnemies) {
			if (_lastHitObjects.Contains(hitObject))
			{
				continue;
			}
			hitSomeone = true;
			Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Player_AttackLance);
			if (this.ComboCounter) {
				this.ComboCounter.AddComboCount (1);
			}
			this.PlayAttackVoice ();
			List<AttackInfo> allEffectiveSubAttackInfos = this.CreateSubAttackInfoList (1f);
			// Mathf.RoundToInt rounds halves to even, so an attack power of 12.5 becomes 12 and
			// 13.5 becomes 14.
			AttackInfo info = new AttackInfo {
				Attack = Mathf.RoundToInt (this.Owner.GetStats ().AttackPowers [0]),
				Direction = new Vector3?(this.Owner.CacheTrans.forward),
				Attributes = AttackAttributes.Thrust
			};
			// Characters get a damage operation into the damage state plus attribute effects;
			// gimmicks take the damage first, then an operation with the HP left; other types get
			// only sound, combo and effects.
			if (hitObject is CharacterBase) {
				CharacterBase enemy = (CharacterBase)hitObject;
				DirectDamageOperation op = this.Owner.CreateDamageOperation (enemy, info, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE, 0f, 0f, allEffectiveSubAttackInfos.ToArray ());
				enemy.Operator.ExecuteOperations (new Operation[]
				{
					op
				});
				this.PlayAttrEffect (allEffectiveSubAttackInfos, enemy);
			} else if (hitObject is StageGimmickBase) {
				StageGimmickBase gimmick = (StageGimmickBase)hitObject;
				long remainingHP = gimmick.DamageWithAttack (this.Owner, Convert.ToInt32(info.Attack), true);
				GimmickDamageOperation op = gimmick.CreateaDamageOperation (this.Owner, remainingHP);
				gimmick.Operator.ExecuteOperations (new Operation[]
				{
					op
				});
			}
			if (this.EffectPlayer) {
				this.EffectPlayer.PlayEffectOneShot (WeaponAttackEffectID.LanceHit, hitObject.CacheTrans.position);
				this.EffectPlayer.PlayEffectOneShot (WeaponAttackEffectID.GloveHitMoji, hitObject.CacheTrans.position);
			}
		}
		// The hit count animates from the combo before this update to the new one, e.g. 3 to 5
		// after two new hits.
		if (this.ComboCounter) {
			if (hitSomeone) {
                lastHitIsFriend = false;
				GUIManager.GetMenu<Menu_FaceInGame> (false).HitCountEffect (lastCombo, this.ComboCounter.ComboCount);
			}
		}
	}

	/// <summary>
	/// Non-allies are processed before the ally rebound, so damage from this sweep is dealt even
	/// when the charge bounces in the same update.
	/// </summary>
	protected override void OnRunningUpdate ()
	{
        var delta = Owner.CacheTrans.position - Owner.Move.PreviousOrCurrentPosition;
		StageObjectBase[] hitObjects = (from hit in StageObjectUtils.CastToStageObjects(Owner.GetLastSphere(),delta.normalized,delta.magnitude)
                                             select hit.transform.gameObject).Components<StageObjectBase>().Alive().ToArray();
        // If the swept cast finds no ally, adds the current sphere overlap, which can
        // also pick up objects the sweep missed.
        if (hitObjects.Where(c => c.PlayerType == Owner.PlayerType).Count() == 0) hitObjects = hitObjects.Union(StageObjectUtils.StageObjectsIntersectsWith(Owner.GetSphere()).Alive()).ToArray();
		StageObjectBase[] hitAllies = (from c in hitObjects
		where c.PlayerType == this.Owner.PlayerType
		select c).ToArray<StageObjectBase> ();
		this.ProcessHitWithEnemies (hitObjects, hitAllies);
		this.ProcessHitWithAllies (hitAllies);
        // Replaced only after both passes, so the skip check compares against the previous update;
        // allies are stored too.
        _lastHitObjects.Clear();
        _lastHitObjects.UnionWith(hitObjects);
		this._cameraTargets.UnionWith (from h in hitObjects
		where h.PlayerType != this.Owner.PlayerType
		select h);
		this.Owner.CameraController.SetTargets<StageObjectBase> (this._cameraTargets);
	}

	protected override void BeginRunEffects ()
	{
		if (this.EffectPlayer) {
			this.EffectPlayer.GetLoopedEffect (WeaponAttackEffectID.RunningDust).Begin ();
			this.EffectPlayer.GetLoopedEffect (WeaponAttackEffectID.LanceCharge).Begin ();
			// The trail ID is recomputed here and in EndRunEffects, so both name the same effect
			// only while the weapon level is unchanged.
			this.EffectPlayer.GetLoopedEffect (HumanNormalLanceState.GetTrailEffectID (this.WeaponSettings.WeaponLevel)).Begin ();
		}
	}

	protected override void EndRunEffects ()
	{
		if (this.EffectPlayer) {
			this.EffectPlayer.GetLoopedEffect (WeaponAttackEffectID.RunningDust).End ();
			this.EffectPlayer.GetLoopedEffect (WeaponAttackEffectID.LanceCharge).End ();
			this.EffectPlayer.GetLoopedEffect (HumanNormalLanceState.GetTrailEffectID (this.WeaponSettings.WeaponLevel)).End ();
		}
	}

	/// <summary>
	/// High and Middle map to their own value and any other level falls back to Low; the other two
	/// getters follow the same rule.
	/// </summary>
	private static float GetRunningInitialSpeed (WeaponLevel weaponLevel)
	{
		if (weaponLevel == WeaponLevel.High) {
			return HIGH_RARITY_SPEED;
		}
		if (weaponLevel != WeaponLevel.Middle) {
			return LOW_RARITY_SPEED;
		}
		return MIDDLE_RARITY_SPEED;
	}

	private static float GetRunningMaxDistance (WeaponLevel weaponLevel)
	{
		if (weaponLevel == WeaponLevel.High) {
			return HIGH_MAX_DISTANCE;
		}
		if (weaponLevel != WeaponLevel.Middle) {
			return LOW_MAX_DISTANCE;
		}
		return MIDDLE_MAX_DISTANCE;
	}

	private static WeaponAttackEffectID GetTrailEffectID (WeaponLevel weaponLevel)
	{
		if (weaponLevel == WeaponLevel.High) {
			return WeaponAttackEffectID.LanceTrailLevel3;
		}
		if (weaponLevel != WeaponLevel.Middle) {
			return WeaponAttackEffectID.LanceTrailLevel1;
		}
		return WeaponAttackEffectID.LanceTrailLevel2;
	}
}
