/*
 * Runs the wolf's charge along a queue of points that SetTargetPoints fills before entry. OnEnter
 * freezes the rigidbody and starts Ready, which turns toward the first point, plays a wind-up,
 * enters charge mode and then starts Attack. Each frame Attack moves the wolf straight at the head
 * point. It damages the first live friendly character it runs into and ends, or dequeues the point
 * on arrival and ends once the queue is empty.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class State_Wolf_Charge : State<CharacterBase> {
	public float ChargeSpeed = 50f;
	private readonly Queue<Vector3> targetPoints = new Queue<Vector3>();
	public Wolf Owner { get { return (Wolf)base.Owner; } }
	
	/// <summary>
	/// Points are appended, not replaced; the Clear in OnExit keeps them from carrying into the
	/// next charge.
	/// </summary>
	public void SetTargetPoints(Vector3[] targetPoints) {
		foreach(var point in targetPoints) {
			this.targetPoints.Enqueue(point);
		}
	}
	
	public override void OnEnter() {
		base.OnEnter();
		Owner.FreezeRigidbody();
		StartCoroutine(Ready());
	}
	
	public override void OnExit() {
		Owner.EndChargeMode();
		base.OnExit();
		targetPoints.Clear();
		Owner.UnfreezeRigidbody();
	}
	
	IEnumerator Ready() {
		// Peek throws InvalidOperationException on an empty queue, so at least one point must be
		// set before entry.
		var direction = (targetPoints.Peek() - Owner.CacheTrans.position).ProjectOnPlane(Vector3.up).normalized;
		var rot = Quaternion.LookRotation(direction);
		yield return Owner.RotateTo(rot, 0.2f);
			
		Owner.Effect.BeginChargeWait();
		Owner.Animation.PlayChargeWait();
		Owner.Sound.ChargeStartSE();
		yield return new WaitForSeconds(Logic_Wolf_Animation.DURATION_MOTION_CHARGE_WAIT / 5f);
			
		Owner.Animation.StopChargeWait();
		Owner.Effect.BeginChargeStart();
		Owner.Animation.PlayCharge();
		Owner.BeginChargeMode();
		yield return new WaitForSeconds(Logic_Wolf_Animation.DURATION_MOTION_CHARGE_WAIT / 5f);
		StartCoroutine(Attack());
	}
	
	IEnumerator Attack() {
		while(true) {
			if(targetPoints.Count <= 0) {
				EndCharge();
				break;
			}
			
			while(true) {
				// The ray runs from the owner toward the target point, along the direction of
				// travel.
				var ray = new Ray(Owner.CacheTrans.position, targetPoints.Peek() - Owner.CacheTrans.position);
				var distance = targetPoints.Peek() - Owner.CacheTrans.position;
				
				RotateToPoint(targetPoints.Peek());
				Owner.CacheTrans.position += Owner.CacheTrans.forward * (ChargeSpeed * Time.deltaTime);
					
				var hits = new RaycastHit[10];
				// Only hits on the player layer mask within 0.1 units along the ray count, ten at
				// most.
				var hitCount = Physics.RaycastNonAlloc(ray, hits, 0.1f, AIUtil.PLAYER_LAYER_MASK);
					
				var charas = hits.Take(hitCount).Select(hit => new {
					hit = hit,
					chara = hit.collider.GetComponent<CharacterBase>()
				}).Where(a => a.chara).Where(a => a.chara != Owner).Where(a => a.chara.PlayerType == PLAYER_TYPE.FRIEND).Where(a => !a.chara.Status.IsDie).Where(a => !a.chara.Status.IsEatenByMonster);
					
				var sqrProjectedDistances = charas.Select(a => new {
					prop = a,
					projection = ray.origin + Vector3.Project(a.hit.point - ray.origin, ray.direction),
				}).Select(a => new {
					prop = a,
					sqrDistance = (a.projection - Owner.CacheTrans.position).sqrMagnitude,
				}).Select(a => new {
					chara = a.prop.prop.chara,
					sqrDistance = a.sqrDistance,
				}).ToList();
				// The comparer rounds the difference up, so entries less than one squared unit
				// closer count as ties: 2.4 against 3.0 gives CeilToInt(-0.6), which is 0.
				sqrProjectedDistances.Sort((a, b) => Mathf.CeilToInt(a.sqrDistance - b.sqrDistance));
					
				var sqrDistanceOffset = Owner.Radius * Owner.Radius;
				var targets = sqrProjectedDistances.Where(h => h.sqrDistance <= sqrDistanceOffset);
				// Only the first target within Radius is damaged; then the charge ends and this
				// state's coroutines stop.
				foreach(var target in targets) {
					DealDamage(target.chara);	
					EndCharge();
					StopAllCoroutines();
					yield break;
				}
					
				// deltaDistance is what remains after one step. At speed 50 and 0.02 seconds a
				// frame the step is 1, so a point 0.5 ahead on x leaves -0.5, the sign flips and
				// the point counts as reached. A point within Radius squared over 2 also counts,
				// about 1.41 units at Radius 2.
				var deltaDistance = distance - Owner.CacheTrans.forward * (ChargeSpeed * Time.deltaTime);
				if(deltaDistance.x * distance.x <= 0 && deltaDistance.z * distance.z <= 0 || distance.sqrMagnitude <= Mathf.Pow(Owner.Radius, 2f)/2) {
					targetPoints.Dequeue();
					break;
				} else {
					yield return null;
				}
			} 
		}
	}
	
	void RotateToPoint(Vector3 point) {
		var direction = (point - Owner.CacheTrans.position).ProjectOnPlane(Vector3.up).normalized;
		var rot = Quaternion.LookRotation(direction);
	
		Owner.CacheTrans.rotation = rot;
		var projection = Vector3.Dot(Owner.CacheTrans.right, direction);
			
		// A negative dot plays the rush-right state, a positive one plays rush-left, and zero
		// plays neither.
		if(projection < 0f) {
			Owner.CacheAnimator.Play(AnimatorHashes.GetHash(Logic_Wolf_Animation.HASH_RUSH_RIGHT));
		} else if(projection > 0f) {
			Owner.CacheAnimator.Play(AnimatorHashes.GetHash(Logic_Wolf_Animation.HASH_RUSH_LEFT));
		}
	}
	
	void EndCharge() {
		Owner.Animation.StopCharge();
		Owner.Operator.ExecuteOperations(new Operation[] {
			new CharacterStateOperation(),
			new FinishTurnOperation(),
		});
	}
	
	void DealDamage(CharacterBase target) {
		var infos = new List<AttackInfo>();
		infos.Add(new AttackInfo() {
			Attack = Owner.GetElementAttackPower(Wolf.ATTACK_NUMBERS.Charge),
			Attributes = Owner.attributes[0],
		});
		var info = new AttackInfo() {
			Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(Wolf.ATTACK_NUMBERS.Charge),
			Attributes = AttackAttributes.Thrust,
		};
		var operation = Owner.CreateDamageOperation(target, info, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE, 0f, 0f, infos.ToArray());
		var effectParameter = Owner.Effect.CreateHitEffectParameter();
		Owner.PlayAttrEffect(infos, target);
		target.Operator.ExecuteOperations(new Operation[] {
			operation,
			effectParameter,
		});
	}
}
