/*
 * Runs the dragon's fireball turn. It is knocked back away from a randomly chosen living friend,
 * rises and falls along a curve peaking at 5, and turns toward that friend at 40 percent of the
 * flight. After landing it fires seven fireballs during the roar; these fly on Bezier curves and
 * damage friends near each impact. RandomSeed and Elements are set before entering. The seeded
 * generator drives the target choice and every fireball's scatter. Finish waits until the animator
 * is in IDLE and no fireball is still in flight.
 */
using System;
using System.Linq;
using Object = UnityEngine.Object;
using iT = iTween;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DragonFlyingFireBallState : State<CharacterBase>
{
	/// <summary>
	/// Height curve rising from 0 to 1 and back to 0; Fly scales it by 5 and advances one unit per
	/// second, so the flight lasts one second.
	/// </summary>
	private static readonly Vector3[] _tweenPath = new Vector3[]
	{
		Vector3.one * 0f
		, Vector3.one * 0.8f
		, Vector3.one * 1f
		, Vector3.one * 0.8f
		, Vector3.one * 0.6f
		, Vector3.one * 0f
	};

	public int RandomSeed;
	/// <summary>
	/// Element bit flags; DamageUtils.GetElementsFromBit splits them into the element attacks.
	/// </summary>
	public int Elements;

	private System.Random _random;

	private float _flyingProgress;

	public Dragon Owner { get { return (Dragon)base.Owner; } }

	/// <summary>
	/// Raised for each scheduled fireball and lowered when it lands or is dropped; Finish needs it
	/// back at 0.
	/// </summary>
	private int fire_ball_count = 0;

	public override void OnEnter()
	{
		fire_ball_count = 0;

		// Recreated on each entry from RandomSeed, so the same seed repeats the same target and
		// scatter.
		_random = new System.Random(RandomSeed);
		
		var cameraTargets = new List<CharacterBase> { Owner };
		cameraTargets.AddRange(StageObjectManager.I.NonReserveCharacters.Friends().Alive().Cast<CharacterBase>());
		Owner.CameraController.SetTargets(cameraTargets);
		
		_flyingProgress = 0f;
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("FireBall"), true);

		var collidedTarget = UnityUtils.ChooseOne(
			StageObjectManager.I.NonReserveCharacters.Friends().Alive(), _random);
		// Knockback runs away from the chosen friend, with speed easing from 10 to 0 over 1.5
		// seconds.
		var dir = -Owner.DirectionForTarget(collidedTarget);
		
		Owner.StopRigidbody();
		Owner.UnfreezeRigidbody();
			
		iT.ValueTo(Owner.gameObject, new Hashtable
		{
			{"name", "knock_back"},
			{"from", 10f},
			{"to", 0f},
			{"time", 1.5f},
			{"onupdate", (Action<float>)(currentSpeed =>
			{
				Owner.CacheRigidbody.velocity = dir * currentSpeed;
			})},
			{ "easetype", iT.EaseType.easeInOutQuart }
		});
		
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Fly"), true);

		UnityUtils.InvokeAfterCoroutine(this
			, UnityUtils.WaitUntil(this, () => Owner.Animation.AnimatorStateInfo.tagHash == AnimatorHashes.GetHash("FLYING_FLAP"))
			, Shockwave1);
		UnityUtils.InvokeWhile(this, () => _flyingProgress < 1f, Fly);
		UnityUtils.InvokeAfterCoroutine(this
			, UnityUtils.WaitUntil(this, () => _flyingProgress >= 0.4f)
			, () => Owner.RotateTo(Quaternion.LookRotation(-dir), 0.5f));
		UnityUtils.InvokeAfterCoroutine(this
			, UnityUtils.WaitUntil(this, () => _flyingProgress >= 1f)
			, () =>
			{
				// The body is frozen for the landing, roar and fireballs.
				Owner.StopRigidbody();
				Owner.FreezeRigidbody();

					UnityUtils.InvokeAfterCoroutine(this
						, UnityUtils.WaitUntil(this, () => Owner.CacheTrans.position.y <= 1.5f)
						, Shockwave2);
				
				UnityUtils.InvokeAfterCoroutine(this
				, UnityUtils.WaitUntil(this, () =>
					{
					AnimatorStateInfo info = Owner.Animation.AnimatorStateInfo;
					return info.tagHash == AnimatorHashes.GetHash("ROAR") && info.normalizedTime >= 0.4f;
				})
					, FireBall);
				// The count check keeps Finish waiting for all seven fireballs, not just the
				// return to IDLE.
				UnityUtils.InvokeAfterCoroutine(this
					, UnityUtils.WaitUntil(this, () => Owner.Animation.AnimatorStateInfo.tagHash == AnimatorHashes.GetHash("IDLE") && fire_ball_count == 0)
					, Finish);
			});

		if (Owner.CameraController)
		{
			Owner.CameraController.StartDolly();
		}
	}

	public override void OnExit()
	{
		_random = null;
		Owner.StopRigidbody();
		Owner.FreezeRigidbody();

		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("FireBall"), false);

		if (Owner.CameraController)
		{
			Owner.CameraController.StopDolly();
		}
	}

	private void Shockwave1()
	{
		Owner.Shockwave(true);
	}

	private void Fly()
	{
		_flyingProgress += 1f * Time.deltaTime;
		_flyingProgress = Mathf.Clamp01(_flyingProgress);

		Owner.CacheTrans.position = Owner.CacheTrans.position.YReplacedBy(
			iT.PointOnPath(_tweenPath, _flyingProgress).x * 5f);
	}

	private void Shockwave2()
	{
		Owner.Shockwave(false);
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Fly"), false);
	}

	private void FireBall()
	{
		// All seven increments happen at once, before any delayed callback runs; launches are 0.1
		// seconds apart, from 0 to 0.6.
		for (int i = 0; i < 7; i++)
		{
			fire_ball_count++;

			UnityUtils.InvokeAfterSeconds(this, (i * 0.1f), () =>
			{
				// If the owner is gone, this fireball is dropped but still counted down so Finish
				// can run.
				if (Owner == null || Owner.CacheTrans == null)
				{
					fire_ball_count--;
					return;
				}

				// Impact point lies 8 to 16 ahead on the ground plane and up to 5 to either side.
				Vector3 target = Owner.CacheTrans.position.ProjectOnPlane(Vector3.up);
				target += Owner.CacheTrans.forward * AIUtil.NextFloat(_random, 8f, 16f);
				target += Owner.CacheTrans.right * AIUtil.NextFloat(_random, -5f, 5f);

				var path = new List<Vector3>();
				path.Add(Owner.Head.position);
				path.Add(Vector3.Lerp(Owner.Head.position, target, 0.25f));
				// The midpoint control is raised 2 and pushed up to 3 sideways, giving each
				// fireball an arc.
				path.Add(Vector3.Lerp(Owner.Head.position, target, 0.5f) + Owner.CacheTrans.up * 2.0f + Owner.CacheTrans.right * AIUtil.NextFloat(_random, -3.0f, 3.0f));
				path.Add(target);

				var curve = new BezierCurve(path.ToArray());

				var effect = Owner.EffectPlayer.PlayEffect("FIRE_BALL_TRAIL");
				effect.transform.position = Owner.Head.position;

				iT.ValueTo(this.gameObject, new Hashtable
				{
					{ "from", 0.0f },
					{ "to", 1.0f },
					{ "time", 0.5f },
					{ "easetype", iT.EaseType.linear },
					{ "onupdate", (Action<float>)(t =>
						{
							effect.transform.position = curve.Evaluate(t);
						}) },
					{ "oncomplete", (Action) (() =>
						{
							Owner.EffectPlayer.StopEffect(effect);
							Owner.EffectPlayer.PlayEffectOneShot("FIRE_BALL_EXPLOSION", target);

							#region inspections
							// Every friendly character intersecting a radius-2 sphere at the
							// impact point is hit.
							var targets = StageObjectUtils.StageObjectsIntersectsWith(new Sphere(target, 2f)).OfType<CharacterBase>().Friends();

							foreach (var chara in targets)
							{
								var attack = new AttackInfo
								{
									Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(Dragon.ATTACK_NUMBERS.FIRE_BALL),
									Attributes = AttackAttributes.Magic
								};
								
								var elements = new List<AttackInfo>();
								var elementList = DamageUtils.GetElementsFromBit(Elements);
								
								foreach (var element in elementList)
								{
									var elementAttack = new AttackInfo
									{
										Attack = Mathf.RoundToInt((float)Owner.GetElementAttackPower(Dragon.ATTACK_NUMBERS.FIRE_BALL) / elementList.Count),
										Attributes = element
									};
									elements.Add(elementAttack);
								}
								
								// Base attack first, then each element attack, for the attribute
								// effect.
								var attackPowerList = new AttackInfo[elements.Count + 1];
										
								attackPowerList[0] = attack;
								for( int l = 0; l < elements.Count; l++ )
								{
									attackPowerList[l + 1] = elements[l];
								}
							
								Owner.PlayAttrEffect(attackPowerList, chara);
								
								// Base attack and element attacks are passed separately to the
								// damage operation.
								var operation = Owner.CreateDamageOperation(chara, attack, 
									DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE | DAMAGE_FLAGS.DISABLE_COUNTER, 0f, 0f, elements.ToArray()
									);
								chara.Operator.ExecuteOperations(operation);
							}
							#endregion

							fire_ball_count--;
						}
						) }
				});

			});
		}
	}
	
	private void Finish()
	{
		Owner.Operator.ExecuteOperations(new FinishTurnOperation());
		Owner.State.Change(Logic_Character_State.STATE.WAIT);
	}
}
