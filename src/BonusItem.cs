/*
 * Shows a spinning pickup that carries a given model and plays a pickup effect. SetObject parents
 * the model under a locator child, or under the item itself, and resets its local transform.
 * LateUpdate turns the item continuously, and Emit hides every child and spawns the effect.
 */
using UnityEngine;

public class BonusItem : MonoBehaviour {
	[SerializeField] private Transform m_Locator;
	[SerializeField] private string m_ModelName;

	public void SetObject(GameObject obj) {
		if (m_Locator == null) {
			foreach (Transform t in transform) {
				if (t.Equals(transform)) {
					continue;
				}
				m_Locator = t;
				break;
			}
		}
		if (m_Locator != null) {
			obj.transform.parent = m_Locator;
		} else {
			obj.transform.parent = transform;
		}
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		obj.transform.localRotation = Quaternion.identity;
	}

	void LateUpdate() {
		// Turns at 90 degrees per second.
		transform.Rotate(Vector3.up, Time.deltaTime * 90f);
	}
	public void Emit() {
		foreach (Transform t in transform) {
			t.gameObject.SetActive(false);
		}
		var emitEffect = Instantiate(Resources.Load("Effects/UI_Eff/BonusGet")) as GameObject;
		if (emitEffect != null) {
			emitEffect.transform.position = transform.position;
			emitEffect.layer = gameObject.layer;
		}
	}
}
