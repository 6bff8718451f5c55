/*
 * Drives the plant's vine attack, spit-up, wither, final death and neck-turn animations. The
 * public calls start coroutines or iTween tweens and return a YieldInstruction that a caller can
 * wait on. PlayVineAttackImpl and LateUpdate share the eating fields: the coroutine stores the
 * target and hit flag and resets the motion time. LateUpdate then stretches the arms and drags the
 * target each frame until that time reaches 1, and clears the fields. Neck turning is split the
 * same way: RotateNeck tweens _NeckDirVector, and LateUpdate applies it to the neck bone while
 * _RatotationNeck is set.
 */
using UnityEngine;
using System.Collections;

public class Logic_Plant_Animation : CharacterAnimation
{
    /// <summary>
    /// One unit shorter than the owner's attack radius, so the default radius of 8 gives 7.
    /// LateUpdate uses it to cap the vine length, and PlantAI uses it for its range check.
    /// </summary>
    public float MAX_VINE_RANGE { get { return Owner.AttackRadius() - 1; } }

	public Plant Owner
	{
		get { return (Plant)base.Owner; }
	}

    private bool _RatotationNeck;
    /// <summary>
    /// Write-only; Plant sets it to false in RotateNeck's completion callback so that LateUpdate
    /// stops overriding the neck bone.
    /// </summary>
    public bool RotationNeck
    {
        set { _RatotationNeck = value; }
    }

    private Vector3 _NeckDirVector;
    /// <summary>
    /// Last normalized direction produced by the neck tween; Plant uses it as the starting vector
    /// when it turns the neck back.
    /// </summary>
    public Vector3 NeckDirVector
    {
        get { return _NeckDirVector; }
    }

    /// <summary>
    /// 食われている時間.
    /// </summary>
    private const float CAPTURE_ANIMATION_TIME = 1f;

    /// <summary>
    /// Shared with LateUpdate: the flag enables the per-frame arm motion, and the time runs from 0
    /// to 1 over CAPTURE_ANIMATION_TIME.
    /// </summary>
    private bool _isPlayingEatingMotion;
    private float _eatingMotionTime;

    private CharacterBase _eatingTarget;

    private bool _isVineHitTarget;

    private SkinnedMeshRenderer _skinnedMeshRenderer;

    /// <summary>
    /// Looks up the first SkinnedMeshRenderer in the children on first use and caches it for the
    /// tween callbacks.
    /// </summary>
    private SkinnedMeshRenderer SkinnedMeshRenderer
    {
        get
        {
            if (_skinnedMeshRenderer == null)
            {
                _skinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
            }
            return _skinnedMeshRenderer;
        }
    }
    
    public YieldInstruction PlayVineAttack(CharacterBase target, bool isVineHitTarget, System.Action<CharacterBase> onTargetEaten)
    {
        return StartCoroutine(PlayVineAttackImpl(target, isVineHitTarget, onTargetEaten));
    }

    public YieldInstruction SpitUp(CharacterBase target)
    {
        return StartCoroutine(SpitUpImpl(target));
    }

    /// <summary>
    /// Ramps the material's _Blending from 0 to 1 linearly over one second, fires the wither effect
    /// halfway through, and sets Dead to 1. The returned wait lasts as long as the tween.
    /// </summary>
    public YieldInstruction Wither()
    {
		Hashtable ht = new Hashtable();
		ht ["from"] = 0f;
		ht ["to"] = 1f;
		ht ["time"] = CAPTURE_ANIMATION_TIME;
		ht ["onupdate"] = (System.Action<float>)((float t) =>
		                                         {
            SkinnedMeshRenderer.material.SetFloat("_Blending", t);
        });
		ht ["easetype"] = iTween.EaseType.linear;
		iTween.ValueTo (gameObject, ht);
		AIUtil.InvokeAfterSeconds(Owner, () => Owner.Effect.WitherEffect(), 0.5f);

        Owner.CacheAnimator.SetInteger(AnimatorHashes.GetHash("Dead"), 1);

        return new WaitForSeconds(CAPTURE_ANIMATION_TIME);
    }

    /// <summary>
    /// Here _Blending follows 1 - sin(pi*t): it goes 1 at t=0, about 0.29 at t=0.25, 0 at t=0.5,
    /// and back to 1 at the end. Dead is set to 2.
    /// </summary>
    public YieldInstruction DieCompletely()
    {
		Hashtable ht = new Hashtable();
        ht["from"] = 0f;
        ht["to"] = 1f;
        ht["time"] = CAPTURE_ANIMATION_TIME;
        ht["onupdate"] = (System.Action<float>)((t) =>
        {
            SkinnedMeshRenderer.material.SetFloat("_Blending", 1f - Mathf.Sin(Mathf.PI * t));
        });
        ht["easetype"] = iTween.EaseType.linear;
        iTween.ValueTo(gameObject, ht);

        Owner.CacheAnimator.SetInteger(AnimatorHashes.GetHash("Dead"), 2);

        return new WaitForSeconds(CAPTURE_ANIMATION_TIME);
    }

    public void BeginEating()
    {
        CacheAnimator.SetBool("Eating", true);

        Owner.Effect.EatingMojiEffect.Begin();
    }

    public void EndEating()
    {
        CacheAnimator.SetBool("Eating", false);

        Owner.Effect.EatingMojiEffect.End();
    }

    public void RotateNeck(Vector3 fromVec, Vector3 toDirVec, System.Action oncomplete)
    {
		// The flag is set before the tween starts so that LateUpdate applies every intermediate
		// direction. Interpolating between two unit vectors gives shorter vectors midway, which is
		// why each value is normalized.
		_RatotationNeck = true;
		iTween.ValueTo(Owner.Neck.gameObject, iTween.Hash(
			"from", fromVec,
			"to", toDirVec,
			"time", 0.5f,
			"onupdate", (System.Action<Vector3>)((direction) => {
		_NeckDirVector = direction.normalized;
		}),
			"oncomplete", (System.Action)(() =>
						  {
			if (oncomplete != null) {
			oncomplete ();
			}
		})
			));
    }

    /// <summary>
    /// Turns the neck toward the target and starts the arm motion. It sets Attack to 1, and after
    /// 0.57 s plays the eat effect and switches Attack to 2. It then waits 0.85 s before resetting
    /// Attack to 0, about 1.42 s in all.
    /// </summary>
    private IEnumerator PlayVineAttackImpl(CharacterBase target, bool isVineHitTarget, System.Action<CharacterBase> onTargetEaten)
    {
        _eatingTarget = target;
        _isVineHitTarget = isVineHitTarget;

        RotateNeck(Owner.CacheTrans.forward, (_eatingTarget.CacheTrans.position - Owner.CacheTrans.position).normalized, null);

        _isPlayingEatingMotion = true;
        _eatingMotionTime = 0f;

        CacheAnimator.SetInteger(AnimatorHashes.GetHash("Attack"), 1);

        yield return new WaitForSeconds(0.57f);

        Owner.Effect.EatMojiEffect();

        if (_isVineHitTarget)
        {
            // The callback runs before the shrink starts. The shrink reaches 0.001 scale 0.7 s
            // after this point. The delayed snap then moves Owner.Status.EatingTarget to the
            // plant, not _eatingTarget, because LateUpdate clears _eatingTarget after about one
            // second.
            onTargetEaten(_eatingTarget);
            iTween.ScaleTo(_eatingTarget.gameObject, iTween.Hash("scale", Vector3.one * 0.001f, "time", 0.5f, "delay", 0.2f));

            AIUtil.InvokeAfterSeconds(this, () =>
            {
                Owner.Status.EatingTarget.CacheTrans.position = Owner.CacheTrans.position;
            }, 0.7f);
        }

        CacheAnimator.SetInteger(AnimatorHashes.GetHash("Attack"), 2);

        yield return new WaitForSeconds(0.85f);

        CacheAnimator.SetInteger(AnimatorHashes.GetHash("Attack"), 0);
    }

    /// <summary>
    /// Holds Attack at 3 for 0.8 s, then regrows the target to full scale with an elastic ease over
    /// 1 s. The final wait covers that regrowth, so waiting on SpitUp lasts about 1.8 s.
    /// </summary>
    private IEnumerator SpitUpImpl(CharacterBase target)
    {
        CacheAnimator.SetInteger(AnimatorHashes.GetHash("Attack"), 3);

        yield return new WaitForSeconds(0.8f);

        CacheAnimator.SetInteger(AnimatorHashes.GetHash("Attack"), 0);

        Owner.Effect.SpitUpMojiEffect();
        iTween.ScaleTo(target.gameObject, iTween.Hash("scale", Vector3.one, "time", 1.0f, "easetype", iTween.EaseType.easeOutElastic));

        yield return new WaitForSeconds(1.0f);
    }

    /// <summary>
    /// Runs after the Animator has updated, so the neck rotation and arm overrides written here
    /// replace this frame's animated pose.
    /// </summary>
    void LateUpdate()
    {
        // 首のRotation
        if (_RatotationNeck)
		{
			Quaternion neckLocalRot = Quaternion.identity;
			// Rotation from the body's forward to the tweened direction, applied on top of the
			// neck's animated world rotation (parent times local).
			neckLocalRot.SetFromToRotation(Owner.CacheTrans.forward, _NeckDirVector);
			Owner.Neck.rotation = neckLocalRot * Owner.Neck.parent.rotation * Owner.Neck.localRotation;
		}

		if (!_isPlayingEatingMotion)
		{
			return;
		}
		
		/* 捕食モーション */
		
        float normalizedTime = _eatingMotionTime;
        // The first factor reduces to (1-t)^3, so strength is 0 at t=0 and t=1. The constant
        // brings the peak to about 1 at t≈0.218, where 0.478 * 0.633 * 3.306 ≈ 1.0.
        float strength = (1 - (1 - Mathf.Pow(1 - normalizedTime, 3))) * Mathf.Sin(Mathf.PI * normalizedTime) * 3.3057525f;
        
        float localScaleLerpCoef = 0f;
        // Blend weight ramps up over the first quarter, holds at 1, then ramps down over the last
        // quarter; for example t=0.1 and t=0.9 both give 0.4.
        if (normalizedTime <= 0.25f)
        {
            localScaleLerpCoef = normalizedTime * 4f;
        }
        else if (normalizedTime <= 0.75f)
        {
            localScaleLerpCoef = 1f;
        }
        else
        {
            localScaleLerpCoef = (1f - normalizedTime) * 4f;
        }

        Vector3 toEatingTarget = _eatingTarget.CacheTrans.position - Owner.CacheTrans.position;

        // 1/0.7 ≈ 1.43 is the shortest reach. The distance is clamped to [1.43, MAX_VINE_RANGE],
        // and scale goes from 1.43 at strength 0 up to that clamped length at peak. For example,
        // with a target 5 units away and a range of 7, scale peaks at 5.
        const float minMonsterHeight = 1f / 0.7f;
        float maxAttackLength = Mathf.Clamp(toEatingTarget.magnitude, minMonsterHeight, MAX_VINE_RANGE);
        float scale = minMonsterHeight + ((maxAttackLength - minMonsterHeight) * strength);

        // The 0.7 factor cancels the 1/0.7 minimum, so at rest the arm's x scale is exactly 1.
        float arcScale = scale * 0.7f;
       
		// Lerps from the current pose each frame; in the middle half the weight is 1, so the arms
		// follow the computed values exactly.
		Owner.LeftArm.localScale = Vector3.Lerp(Owner.LeftArm.localScale, new Vector3(arcScale, 1, 1), localScaleLerpCoef);
        Owner.LeftArm.localRotation = Quaternion.Slerp(Owner.LeftArm.localRotation, Quaternion.Euler(0f, -90f, -5f), localScaleLerpCoef);
		
		Owner.RightArm.localScale = Vector3.Lerp(Owner.RightArm.localScale, new Vector3(arcScale, 1, 1), localScaleLerpCoef);

        Owner.RightArm.localRotation = Quaternion.Slerp(Owner.RightArm.localRotation, Quaternion.Euler(0f, 90f, -5f), localScaleLerpCoef);
		
		// The target is dragged only from the strength peak onward. It sits at the vine tip and is
		// pulled back toward the plant as scale shrinks.
		if (_isVineHitTarget && normalizedTime >= 0.218344f)
		{
			_eatingTarget.CacheTrans.position = Owner.CacheTrans.position + toEatingTarget.normalized * scale;
		}

        // Advances by frame time over one second, independent of frame rate.
        _eatingMotionTime += Time.deltaTime / CAPTURE_ANIMATION_TIME;

		if (_eatingMotionTime >= 1f)
		{
			// Clears the shared state so later frames return early. The next PlayVineAttack call
			// starts from a clean state.
			_eatingTarget = null;
			_isVineHitTarget = false;
			_isPlayingEatingMotion = false;
		}
    }
}
