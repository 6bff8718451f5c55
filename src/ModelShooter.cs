/*
 * Launches a model from this object's position toward a target by setting a Rigidbody velocity,
 * then calls back once the configured duration has passed. Shoot either instantiates the given
 * object or uses it as is, adds a Rigidbody if none is present, and sets a velocity that covers
 * the distance in duration seconds, plus random jitter and spin. It then starts a coroutine that
 * fires onReach after that time. Arrival is timed, not detected.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 特定方向に向かってオブジェクトを発射するComponent。（オブジェクトがtargetに当たったかの判定はしない）
/// </summary>
public class ModelShooter : MonoBehaviour {

	[SerializeField] float duration = 1f;
	[SerializeField] Vector3 modelScale = Vector3.one;
	
	public void Shoot(Transform target, GameObject obj, bool isPrefab = true, Action<GameObject> onStart = null, Action<GameObject> onReach = null) {
		
		GameObject item = null;
		if (isPrefab) {
			item = (GameObject)Instantiate(obj);
			
		} else {
			item = obj;
		}
		
		if (item == null) {
			return;
		}
		
		if (item.rigidbody == null) {
			item.gameObject.AddComponent<Rigidbody>();
		}
		
		Vector3 dir = (target.position - transform.position);
		// Distance divided by time: a target 6 units away with a duration of 1.5 gives 4 units per
		// second, before the random jitter of up to ±1.5 per axis is added.
		Vector3 velocity = dir / duration;
		
		item.transform.localScale = modelScale;
		item.transform.position = transform.position;
		item.rigidbody.velocity = velocity + new Vector3(UnityEngine.Random.Range(-1.5f, 1.5f), UnityEngine.Random.Range(-1.5f, 1.5f), UnityEngine.Random.Range(-1.5f, 1.5f));
		item.rigidbody.angularVelocity = new Vector3(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f));
		
		item.gameObject.SetLayer(gameObject.layer);
		
		if (onStart != null) {
			onStart(item.gameObject);
		}
		
		StartCoroutine(WaitForReachingCoroutine(item, onReach));
	}
	
	/// <summary>
	/// 到達の瞬間まで待機し、到達時のコールバックを投げる
	/// </summary>
	IEnumerator WaitForReachingCoroutine(GameObject instance, Action<GameObject> onReach) {
		yield return new WaitForSeconds(duration);
		
		// A Unity object destroyed during the wait compares equal to null here, so no callback is
		// made for it.
		if (instance == null) {
			yield break;
		}
		
		// 到達した時の関数
		if (onReach != null) {
			onReach(instance);
		}
	}
	
	void OnDrawGizmos() {
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireSphere(transform.position, 0.5f);
	}
	
}
