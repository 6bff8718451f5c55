/*
 * Turns Unity collision callbacks on a character into one report per touched GameObject: Enter and
 * Stay share one path, each new object is wrapped as CharacterCollisionInfo and sent to the
 * owner's enabled collision and knock-back observers, and it is not reported again until it exits.
 * The touched set and last collision persist until ClearCache, which runs at each turn end;
 * MarkObjectAsTouched suppresses reports for an object in advance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class CollisionDetector : MonoBehaviour, ITurnChangeHandler, IComponentInterface
{
	public CharacterBase Owner
	{
		get
		{
			return _owner.Get();
		}
	}

	public CharacterCollisionInfo LastCollisionInfo
	{
		get
		{
			return _lastCollisionInfo;
		}
	}

	public GameObject LastHitGameObject
	{
		get
		{
			return (_lastCollisionInfo != null) ? _lastCollisionInfo.HitGameObject : null;
		}
	}

	public StageObjectBase LastHitStageObject
	{
		get
		{
			return (_lastCollisionInfo != null) ? _lastCollisionInfo.HitStageObject : null;
		}
	}

	public CharacterBase LastHitCharacter
	{
		get
		{
			return (_lastCollisionInfo != null) ? _lastCollisionInfo.HitCharacter : null;
		}
	}

	public void SetIgnoreCollisionDetection(bool value)
	{
		_ignoreCollisionDetection = value;
	}

	public void MarkObjectAsTouched(GameObject go)
	{
		_touchedGameObjects.Add(go);
	}

	public void UnmarkObjectAsTouched(GameObject go)
	{
		_touchedGameObjects.Remove(go);
	}

	public void ClearCache()
	{
		_lastCollisionInfo = null;
		_touchedGameObjects.Clear();
	}

	public IEnumerator OnTurnStart()
	{
		yield break;
	}

	public IEnumerator OnTurnEnd()
	{
		ClearCache();
		yield break;
	}

	private void Awake()
	{
		_owner = new ObjectCache<CharacterBase>(() => this.GetComponent<CharacterBase>());
	}

	private void OnCollisionEnter(Collision info)
	{
		OnCollisionStay(info);
	}

	private void OnCollisionStay(Collision info)
	{
		// Contacts missing, or a first contact without another collider, end the call before any
		// bookkeeping or velocity flattening.
		if (info.contacts.Length <= 0 || info.contacts[0].otherCollider == null) {
			return;
		}

		// While ignoring, hits are not recorded either, so an object still touching is reported on
		// its next Stay after detection is re-enabled.
		if (!_ignoreCollisionDetection && !_touchedGameObjects.Contains(info.gameObject)) {
			_touchedGameObjects.Add(info.gameObject);
			ProcessCollision(new CharacterCollisionInfo(info));
		}
		// For every valid contact the owner's vertical velocity is zeroed and its rotation reduced
		// to yaw alone.
		if (Owner.rigidbody) {
			Vector3 velocity = Owner.rigidbody.velocity;
			Vector3 eulerAngles = Owner.CacheTrans.eulerAngles;
			Owner.rigidbody.velocity = new Vector3(velocity.x, 0f, velocity.z);
			Owner.CacheTrans.eulerAngles = Vector3.up * eulerAngles.y;
		}
	}

	private void OnCollisionExit(Collision info)
	{
		_touchedGameObjects.Remove(info.gameObject);
	}

	private void ProcessCollision(CharacterCollisionInfo info)
	{
		_lastCollisionInfo = info;
		// Observers are looked up on the owner, not this object; disabled ones are skipped, and
		// knock-back observers run after all collision observers.
		foreach (MonoBehaviour monoBehaviour in Owner.GetComponents(typeof(ICollisionDetectorObserver))) {
			if (monoBehaviour.enabled) {
				ICollisionDetectorObserver collisionDetectorObserver = (ICollisionDetectorObserver)monoBehaviour;
				collisionDetectorObserver.OnCollisionDetected(this, info);
			}
		}

		{
			foreach (MonoBehaviour monoBehaviour2 in Owner.GetComponents(typeof(IKnockBackObserver))) {
				if (monoBehaviour2.enabled) {
					IKnockBackObserver knockBackObserver = (IKnockBackObserver)monoBehaviour2;
					knockBackObserver.OnCharacterCollisionEnter(info);
				}
			}
		}
	}

	private HashSet<GameObject> _touchedGameObjects = new HashSet<GameObject>();
	private bool _ignoreCollisionDetection;
	private ObjectCache<CharacterBase> _owner;
	private CharacterCollisionInfo _lastCollisionInfo;
}
