/*
 * Reuses the lance's pull and charge handling but replaces Shoot. The charge time decides how many
 * ice bullets are fired, each from a coroutine started 0.1 s after the previous one. Each bullet
 * starts near the weapon tip with a small random offset and moves 30 units forward along the
 * ground plane over 0.5 s. It damages the first object it collides with.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SlingSkill_IceShot : SlingSkill_Lance {
	protected override string EFFECT_PATH {
		get { return  "Effects/Sling_Skill/prefab/Ice_Shot"; }
	}
	protected override float Shot_Time {
		get {
			return 0.5f;	
		}
	}

	void Awake() {
		Singleton<EffectManager>.I.LoadEffect(EFFECT_PATH, 20);
	}

	public override void Shoot (ICurve curve, int? randomSeed)
	{
		// Cancel stops the charging particles and clears _pulling, while _pullingStartTime stays
		// readable for the charge time below.
		Cancel();

		// アビリティのチャージ時間を取得（往年のシューティング風）
		float charge_time = Time.time - _pullingStartTime;

		// チャージ時間に合わせて撃ち出す数を調整
		int weak_laser_num = 1;
		if (charge_time >= STRONG_LASER_TIME) {
			weak_laser_num = 12;
		} else 	if (charge_time >= 0.6f) {      
			weak_laser_num = 4;
		}

		// The loop is inclusive, so 2, 5 or 13 shots are fired. For example, a 0.8 s charge gives
		// 4, so 5 shots, the last one after 0.4 s.
		for(int i = 0; i <= weak_laser_num; ++i) {
			StartCoroutine(ShotIce(0.1f * i));
		}
	}

	IEnumerator ShotIce(float delay) {
		yield return new WaitForSeconds(delay);
  	    Vector3 start_pos;
			if (User.WeaponControl.TopLocator) {
				start_pos = User.WeaponControl.TopLocator.position;
			} else {
				start_pos = User.WeaponControl.Weapon.transform.position;
			}

			// ランダムな散らばり余裕を持たせる
			float random_range = TRAIL_END_WIDTH;
				// The start point is offset by up to ±0.25 along the user's right and up axes.
				start_pos += User.CacheTrans.right * Random.Range(-random_range, random_range)
				             + User.CacheTrans.up * Random.Range(-random_range, random_range);

			// レーザエフェクト生成
			EffectBase ice = Singleton<EffectManager>.I.CreateEffect(EFFECT_PATH, start_pos);

			var bullet = ice.GetComponent<SlingSkillBullet>();
			// Without a bullet component, this shot neither moves nor deals damage.
			if (bullet == null) {
				yield break;
			}
		{
			// レーザの当たり判定に敵かどうか識別するコードを追加
			bullet.OnCollidedEvent = obj => {
				// １発目のダメージを計算
				var firstDamageValue = Mathf.RoundToInt(GetAttackPower());
				var finalDamageValue = Mathf.RoundToInt(GetAttrAttackPower());
				
				var operation = CreateSkillDamageOperation(obj, firstDamageValue, finalDamageValue, GetAttribute());
				
				obj.Operator.ExecuteOperations(operation);

				bullet.Clear();

				// 氷のあたり音
				Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Icicle_edge);

				//当たったらエフェクト終了
				iTween.Stop(ice.gameObject);
                Singleton<EffectManager>.I.DestroyEffect(ice);
			};
		}

		Hashtable args = new Hashtable();

		// 移動ベクトル(カメラの前)

		Vector3 dir = User.CacheTrans.forward;
		// The height is dropped so the ice flies level even if the user is tilted.
		dir.y = 0;
		dir = dir.normalized;

		args["from"] = Vector3.zero;
		args["to"] = dir * 30f;
		args["time"] = Shot_Time; 
		args["onupdate"] = (System.Action<Vector3>)( val => {
			// start_pos already includes this shot's random offset, so each bullet keeps its own
			// line.
			ice.transform.position = start_pos + val;
		});
		args["oncomplete"] = (System.Action)( () => {
			Singleton<EffectManager>.I.DestroyEffect(ice);
		});
		
		// iTween 実行
		iTween.ValueTo(ice.gameObject, args);
	}
}
