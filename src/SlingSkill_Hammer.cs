/*
 * Holds a bomb at the user's hand while the sling is pulled, and throws it along a bouncing curve
 * that can stick to a target. Update rebuilds that curve every frame from the held bomb to a point
 * ahead whose distance scales with sling power. Shoot detaches the held bomb, shifts the landing
 * point by a random amount, and animates the bomb along the curve until it sticks, fails or the
 * tween ends. Thrown bombs wait in a list until Finish detonates them and deals damage to each
 * target, scaled by how many bombs stuck to it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SlingSkill_Hammer : SlingSkillBase
{
	private const float THROWING_TIME = 2.0f;
	private const float MAX_HEIGHT = 1.50f;
	private const float MAX_RANGE = 10.0f;
	/// <summary>
	/// Splits flight progress into four bands for spin speed; the curve itself is built with one
	/// more bounce than this.
	/// </summary>
	private const int BOUNCE_COUNT = 4;
	private const float BOUNCINESS = 0.25f;
	private const float BOMB_RADIUS = 0.25f;
	private const float RANDOM_ERROR = 1.0f;
	
	/// <summary>
	/// 720 degrees, the spin speed of the fastest band.
	/// </summary>
	private const float MAX_ROTATION_SPEED = 360 * 2;
	
	BounceCurve _currentCurve;
	
	StickyBomb _currentBomb;
	StickyBomb CurrentBomb {
		get { return _currentBomb; }
		set {
			_currentBomb = value;
		}
	}
	
	/// <summary>
	/// Bombs already thrown but not yet detonated; only Finish empties it.
	/// </summary>
	List<StickyBomb> _bombsWaitingDetonation = new List<StickyBomb>();
	
	/// <summary>
	/// Effects spawned when a bomb sticks, kept so that Finish can deactivate them.
	/// </summary>
	List<EffectBase> _stickingEffects = new List<EffectBase>();

	public override SKILL_LAUNCH_TYPE LaunchType {
		get { return SKILL_LAUNCH_TYPE.CONTINUOUS; }
	}
	public override SKILL_EFFECT_TYPE EffectType {
		get { return SKILL_EFFECT_TYPE.DAMAGE; }
	}
	public override string EFFECT_WORLD_PATH {
		get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; }
	}	
	
	public override ICurve Curve {
		get {
			return _currentCurve;
		}
	}

	public override bool DontFinishSlingSkill {
		get {
			return false;
		}
	}


	public override void Pull ()
	{
		// Only one bomb is held at a time, so repeated Pull calls while one exists do nothing.
		if (!CurrentBomb) {
			CurrentBomb = (StickyBomb)Instantiate (Resources.Load ("Effects/bullet/new_bullet/bullet_02", typeof(StickyBomb)));
			// Starts at zero scale and grows to full size over 0.3 s through the ScaleTo below.
			CurrentBomb.CachedTransform.localScale = Vector3.zero;
			
			CurrentBomb.CachedChaser.Position = Vector3.up * BOMB_RADIUS;
			CurrentBomb.CachedChaser.Rotation = Vector3.zero;
			
			CurrentBomb.CachedChaser.ChangeTarget (User.PrimaryHand);
			
			iTween.ScaleTo (CurrentBomb.gameObject, Vector3.one, 0.3f);
		}
	}


	public override void Shoot (ICurve curve, int? randomSeed)
	{
		// Shoot without a held bomb, for example with no Pull first or after Cancel, does nothing.
		if (!CurrentBomb) { return; }

		BounceCurve currentCurve = (BounceCurve)curve;
		
		StickyBomb bomb = CurrentBomb;
		// Clearing the held bomb stops Update rebuilding the curve and lets the next Pull create a
		// fresh bomb.
		CurrentBomb = null;
		_bombsWaitingDetonation.Add(bomb);

		// With no seed, the current tick count is used, so the offset cannot be repeated.
		var random = new System.Random(randomSeed ?? (int)System.DateTime.Now.Ticks);

		// A random unit direction flattened onto the ground plane and halved, so the landing point
		// moves by at most 0.5 units sideways.
		currentCurve.Point2 += 
			Vector3Utils.ProjectOnPlane(AIUtil.onUnitSphere(random), Vector3.up) * RANDOM_ERROR * 0.5f;

		bomb.CachedChaser.ChangeTarget (null);
		
		// The spin axis is perpendicular to both up and the throw direction, so the bomb rolls
		// forward along its path.
		bomb.Forward = (currentCurve.Point2 - currentCurve.Point1).normalized;
		bomb.RotationAxis = Vector3.Cross(Vector3.up, bomb.Forward);

		EffectBase stickingEffect = null;
		
		iTween.ValueTo (bomb.gameObject,
		                
		                new Hashtable { 
			{"name",     "shoot"},
			{"from",     0.0f},
			{"to",       1.0f},
			{"time",     THROWING_TIME},
			{"onupdate", (System.Action<float>)delegate(float t) {
				// On the first tick after sticking, a sticking effect is spawned to follow the
				// bomb and the shoot tween is stopped. The captured stickingEffect makes sure this
				// happens only once.
				if (bomb.HasSticked) {
					if (!stickingEffect) {
						stickingEffect = User.Effect.SticklyBombSticking();
						
						stickingEffect.GetComponent<Chaser>().ChangeTarget(bomb.CachedTransform);
						
						iTween.StopByName(bomb.gameObject, "shoot");
	
						_stickingEffects.Add(stickingEffect);
					}
				} else if (bomb.HasFailed) {
					iTween.StopByName(bomb.gameObject, "shoot");
					
					this.InvokeAfterSeconds(() => {
						User.Effect.StickyBombMisfire(bomb.CachedTransform.position);
						Destroy(bomb.gameObject);
					}, 1.0f);
				} else {
					bomb.CachedTransform.position = currentCurve.Evaluate(t);
					// Spin slows as t goes from 0 to 1. For t=0, (1-0)*4 = 4, clamped to 3, which
					// gives 3*240 = 720. For t=0.5 the band is 2, giving 480. For t=0.8 the band
					// is (int)0.8 = 0, giving 0.
					int bounceIndex = (int)((1 - t) * BOUNCE_COUNT);
					bounceIndex = Mathf.Min(bounceIndex, BOUNCE_COUNT - 1);
					bomb.RotationSpeed = bounceIndex * (MAX_ROTATION_SPEED / (BOUNCE_COUNT - 1));
				}
			}},
			{"easetype", iTween.EaseType.linear},
			{"oncomplete", (System.Action)delegate() {
				// The tween ran its full time without the bomb sticking, so it counts as a
				// misfire.
				if (!bomb.HasSticked) {
					User.Effect.StickyBombMisfire(bomb.CachedTransform.position);
					Destroy(bomb.gameObject);
				}
			}},
		});
	}


	public override void Cancel ()
	{		
		// The bomb reference is cleared before the 0.3 s shrink, so Pull and Update already treat
		// the hand as empty while the old bomb disappears.
		if (CurrentBomb) {

			StickyBomb bomb = CurrentBomb;
			CurrentBomb = null;

			iTween.ScaleTo (bomb.gameObject, new Hashtable {
				{"scale"      , Vector3.zero},
					{"time"       , 0.3f},
					{"oncomplete" , (System.Action)delegate() {
					Destroy(bomb.gameObject);
				}},
			});
		}
	}


	public override void Finish ()
	{
		var damagesTable = new Dictionary<StageObjectBase, int>();

		// Every listed bomb is destroyed here: stuck bombs explode, the rest misfire.
		foreach (var bomb in _bombsWaitingDetonation.Existing()) {
			if (bomb.HasSticked) {
				// Counts bombs per target, so two bombs on the same enemy give that enemy a count
				// of 2.
				if (damagesTable.ContainsKey(bomb.StickingTarget)) {
					damagesTable[bomb.StickingTarget]++;
				} else {
					damagesTable[bomb.StickingTarget] = 1;
				}
				
				User.Effect.StickyBombExplosion(bomb.CachedTransform.position);
				Destroy(bomb.gameObject);
			} else {
				User.Effect.StickyBombMisfire(bomb.CachedTransform.position);
				Destroy(bomb.gameObject);
			}
		}
		
		_bombsWaitingDetonation.Clear();
		
		foreach (var damages in damagesTable) {
			var target = damages.Key;
			var times  = damages.Value;
			
			// Only the first damage is multiplied by the bomb count. For example, attack power 100
			// with 3 bombs gives 300, while the attribute damage is applied once.
			var firstDamageValue = Mathf.RoundToInt(GetAttackPower() * times);
			var finalDamageValue = Mathf.RoundToInt(GetAttrAttackPower());
			
			var operation = CreateSkillDamageOperation(target, firstDamageValue, finalDamageValue, GetAttribute());
			
			target.Operator.ExecuteOperations(operation);
		}

		foreach (var effect in _stickingEffects) {
			User.Effect.DeactivateEffect(effect);
		}
		_stickingEffects.Clear();
	}


	void Update ()
	{
		if (CurrentBomb) {
			Vector3 sourcePoint = CurrentBomb.transform.position;
			// For example, at power 0.5 the target point is 5 units ahead of the firing point and
			// the arc peaks at 0.75.
			Vector3 targetPoint = User.WeaponControl.BulletFiringPoint + User.CacheTrans.forward * MAX_RANGE * User.Sling.Power;
			targetPoint.y = BOMB_RADIUS;
			// The curve is rebuilt only while a bomb is held, so Curve keeps returning the last
			// curve built before Shoot.
			_currentCurve = new BounceCurve(sourcePoint, targetPoint, MAX_HEIGHT * User.Sling.Power, BOUNCE_COUNT + 1, BOUNCINESS);
		}
	}
}
