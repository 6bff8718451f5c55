/*
 * Extends the blade skill so that each ground hit spawns a hand object that fades out, and damage
 * is delayed to match the hand effect. shoot_num counts hands that are still alive.
 * DontFinishSlingSkill stays true until every hand has finished fading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SlingSkill_Hand : SlingSkill_Blade
{
	readonly string HAND_EFFECT_PATH = "Effects/Sling_Skill/prefab/Hand_Base";
	readonly string HAND_OBJECT_PATH = "Effects/Sling_Skill/prefab/skill_hand";

	Object prefab;
	int shoot_num;
	
	public override string EFFECT_WORLD_PATH {
		get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; }
	}

	public override bool DontFinishSlingSkill {
		get {
			return shoot_num > 0;
		}
	}
	
	protected override void LoadEffect ()
	{
		// The hand effect and hand prefab are loaded before the base effects, so
		// CreateHitGroundEffect can use both.
		Singleton<EffectManager>.I.LoadEffect(HAND_EFFECT_PATH, 5);
		prefab = Resources.Load(HAND_OBJECT_PATH);

		base.LoadEffect ();
	}

	protected override void GiveDamage(IEnumerable<StageObjectBase> hitEnemies) {
		// Unity's overloaded equality treats a destroyed component as null, so no coroutine is
		// started on a destroyed object.
		if (this == null) {
			return;
		}

		StartCoroutine (DamageImpl (hitEnemies));
	}

	IEnumerator DamageImpl(IEnumerable<StageObjectBase> hitEnemies) {

		// 手エフェクトのエフェクト(約0.7秒後に手エフェクト本体が開始)に同期をとる
		yield return new WaitForSeconds (0.7f);

		// 地面に手がたたきつけられて誤反応が出る
		Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Hand_Hit);

		// Together with the wait above, the base damage comes 1.0 s after GiveDamage is called.
		yield return new WaitForSeconds (0.3f);
		base.GiveDamage (hitEnemies);
	}

	protected override void CreateHitGroundEffect(Vector3 hit_pos) {
		// Incremented for each hand and decremented only in the fade's oncomplete.
		shoot_num++;
		
		// 手が触れた箇所のエフェクト
		Singleton<EffectManager>.I.CreateEffect(HAND_EFFECT_PATH, hit_pos);

		// 手エフェクト本体
		var hand = Instantiate(prefab) as GameObject;
		hand.transform.position = hit_pos;
		hand.GetComponentInChildren<SkinnedMeshRenderer>().material.color = Color.white;
		Hashtable args = new Hashtable();
		args["name"] = "hand";
		// The hand stays opaque for 1 s, then fades to transparent over 0.3 s, after which it is
		// destroyed and the counter goes down.
		args["delay"] = 1.0f;
		args["from"] = Color.white;
		args["to"] = new Color(1,1,1,0);
		args["time"] = 0.3f;
		args["oncomplete"] = (System.Action)( () => { shoot_num--;Destroy(hand);} );
		iTween.ColorTo(hand, args);

	}

	// フッキングエフェクトなどがDestroyEffectされぬままで終了した場合はUnloadGameEffectsで対応できぬため
	void OnDestroy() {
		// The manager may already be gone during teardown, so the unload call is skipped in that
		// case.
		if(Singleton<EffectManager>.I != null) {
			Singleton<EffectManager>.I.UnloadEffect(HAND_EFFECT_PATH, false);
		}
	}
}
