/*
 * Moves a sword effect through a two-step attack on one target. AttackTo stores the target, damage
 * operation, hit effect and callback, then Appear restarts the particles, fades the object in and
 * eases it one unit forward. When that tween completes it calls Attack, which flies to the target
 * after a random delay. On arrival Attack applies the damage, plays the hit effect and sound,
 * destroys this effect and then runs the callback.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Causality (関連付けられた)スキルエフェクトを動かすためのスクリプト
/// </summary>
public class SwordController : MonoBehaviour {
	private StageObjectBase target;
	private Operation damageOp;
	private EffectBase hitEffect;
	private System.Action onComplete;

	/// <summary>
	/// ターゲットに攻撃するメソッドです
	/// </summary>
	public void AttackTo(StageObjectBase target, Operation damage, EffectBase hitEffect, System.Action onComplete = null){
		this.target = target;
		this.damageOp = damage;
		this.hitEffect= hitEffect;
		this.onComplete = onComplete;
		Appear();
	}

	void Appear(){

		var colorTweeners = GetComponents<AlphaBlendedColorTweener>();

		// Strop and rePlay effects
		var effects = GetComponentsInChildren<ParticleSystem>();
		foreach(var effect in effects){
			effect.Stop();
			effect.Clear();
			effect.transform.position = gameObject.transform.position;
			effect.Play();
		}
		// fade in
		foreach( var color in colorTweeners )
		{
			color.Show(0.3f);
		}
		// floating(&velocityUp)
		var args = new Hashtable();
		var posToMove = transform.position + transform.forward;
		args["x"] = posToMove.x;
		args["y"] = posToMove.y;
		args["z"] = posToMove.z;
		args["time"] = 0.3f;
		args["easetype"] = iTween.EaseType.easeOutQuint;
		args["oncompletetarget"] = gameObject;
		args["oncomplete"] = new System.Action(()=>
		                                       {
			Attack();
		});
		iTween.MoveTo(gameObject, args);
		Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Release_MussiveSword );
	}

	void Attack(){
		// Aims one unit short along this object's forward and passes half the target's max-bounds
		// y as the height, so a bounds y of 4 gives 2.
		var toPos = target.transform.position.MergeY(target.GetMaxBounds().y/2) - transform.forward;
		var args = new Hashtable();
		args["x"] = toPos.x;
		args["y"] = toPos.y;
		args["z"] = toPos.z;
		args["delay"] = Random.Range(0.3f,0.5f);
		// With speed set, iTween takes the duration from the distance, so 10 units take 0.5 s,
		// after the random 0.3–0.5 s delay.
		args["speed"] = 20.0f;
		args["oncompletetarget"] = gameObject;
		args["oncomplete"] = new System.Action(()=>
		                                       {
			// A null operation skips only the damage, while the hit effect, sound, destroy and
			// callback still run.
			if( damageOp != null )
				target.Operator.ExecuteOperations(damageOp);
			hitEffect.CacheTrans.position = toPos;
			hitEffect.Play();
			Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Player_AttackCut);
			Singleton<EffectManager>.I.DestroyEffect(GetComponent<EffectBase>());
			
			if(onComplete != null){
				onComplete();
			}
		});
		iTween.MoveTo(gameObject, args);
	}
}
