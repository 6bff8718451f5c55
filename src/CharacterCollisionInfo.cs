/*
 * Wraps a Unity Collision as its contact array plus the hit GameObject, and resolves the hit
 * StageObjectBase and CharacterBase through ObjectCache delegates instead of at construction.
 */
using System.Linq;
using UnityEngine;
public class CharacterCollisionInfo
{
	public CharacterCollisionInfo()
	{
	}

	public CharacterCollisionInfo(Collision collision)
	{
		_contacts = collision.contacts;
		_hitGameObject = collision.gameObject;
		_hitStageObject = new ObjectCache<StageObjectBase>(() => this.HitGameObject.GetComponent<StageObjectBase>());
		// The character lookup reuses HitStageObject, so it is null when the hit object has no
		// StageObjectBase or has one that is not a CharacterBase.
		_hitCharacter = new ObjectCache<CharacterBase>(() => this.HitStageObject as CharacterBase);
	}

	public ContactPoint[] Contacts
	{
		get
		{
			return _contacts;
		}
	}

	public GameObject HitGameObject
	{
		get
		{
			return _hitGameObject;
		}
	}

	public StageObjectBase HitStageObject
	{
		get
		{
			return _hitStageObject.Get();
		}
	}

	public CharacterBase HitCharacter
	{
		get
		{
			return _hitCharacter.Get();
		}
	}

	public GameObject OtherGameObject
	{
		get
		{
			return this.HitGameObject;
		}
	}

	public Vector3 GetHitNormal()
	{
		// Takes only the first contact's normal and flattens it against Vector3.up; First throws
		// on an empty array, and the parameterless constructor leaves Contacts null.
		return Vector3Utils.ProjectOnPlane(this.Contacts.First<ContactPoint>().normal, Vector3.up);
	}

	private ContactPoint[] _contacts;
	private GameObject _hitGameObject;
	private ObjectCache<StageObjectBase> _hitStageObject;
	private ObjectCache<CharacterBase> _hitCharacter;
}
