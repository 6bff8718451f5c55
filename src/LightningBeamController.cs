/*
 * Drives a spinning multi-beam effect. Awake collects the child transforms named Beam, with their
 * capsule colliders, and collapses them to zero length. StartBeam then runs a coroutine that grows
 * the beams, spins the root, fires the callback and destroys the whole object.
 */
using System;
using System.Collections;
using UnityEngine;


public class LightningBeamController : MonoBehaviour 
{
	#region - Public Function -
	private Transform[] beams = new Transform[4];
	private Collider[] colliders = new Collider[ 4 ];

    private void Awake()
    {
		var childs = GetComponentsInChildren<Transform>();
		int i = 0;
		foreach (var child in childs){
			if (child.name == "Beam"){
				colliders[i] = child.GetComponent<CapsuleCollider>();
				beams[i++] = child;
			}
		}
		SetBeamScale(0);
    }

	private void SetBeamScale(float s)
	{
		foreach (var beam in beams){
			beam.localScale = new Vector3(1, s, 1);
		}
	}

	private void SetColliderActive(bool active)
	{
		foreach (var col in colliders){
			col.enabled = active;
		}
	}

	public void StartBeam(float time, Action oncomplete)
	{
		StartCoroutine(shot(time, oncomplete));
	}

	/// <summary>
	/// レーザービーム使用
	/// </summary>
	/// <returns>コルーチン</returns>
	private IEnumerator shot(float time, Action oncomplete)
	{
		float timer = 0.0f;
		// The loop runs while timer is at most time, so even a zero duration gives one frame.
		while (timer <= time) {
			timer += Time.deltaTime;

			float scaleY = beams[0].localScale.y;
			if (scaleY < 1){
				// Length grows by elapsed seconds, so full length is reached about one second in.
				scaleY += Time.deltaTime;
				if (1 <= scaleY){
					scaleY = 1;
				}
				SetBeamScale(scaleY);
			}

			transform.Rotate(new Vector3(0, 0, 12));

			yield return new WaitForEndOfFrame();
		}
		if (oncomplete != null){
			oncomplete();
		}
		Destroy(gameObject);
	}
	#endregion
}
