/*
 * Records the first stage object a sling-skill bullet touches and forwards it to OnCollidedEvent.
 * Collision and trigger entries find the StageObjectBase among the other collider's parents. Once
 * CollidedStageObject is set, later hits are ignored until Clear resets it. With UseCollisionStay
 * on, the stay callbacks replay the enter logic every physics step.
 */
using UnityEngine;
using System;
using System.Linq;

public class SlingSkillBullet : MonoBehaviour
{
	public Action<StageObjectBase> OnCollidedEvent ;
	
	public Transform CachedTransform { get; private set; }
	
	
	public StageObjectBase CollidedStageObject { get; private set; }
	
	// Collision Stay
	protected bool use_collision_stay = false;
	
	public Boolean UseCollisionStay
	{
		set{ use_collision_stay = value; }
	}

	public bool HasCollided
	{
		get { return CollidedStageObject != null; }
	}
	
	public void Clear()
	{
		CollidedStageObject = null;
	}
	
	protected virtual void OnCollided(StageObjectBase stageObject)
	{
		if( OnCollidedEvent != null )
		{
			OnCollidedEvent(stageObject);
		}
	}
	
	
	void Awake()
	{
		this.CachedTransform = this.transform;
	}
	
	void OnCollisionEnter(Collision collision)
	{
		// This stops a second hit from being reported, and Clear is the only way to accept a new
		// one.
		if(HasCollided)
		{
			return;
		}
		
		// A collision with no contact points is ignored, because the other collider is read from
		// the first contact.
		if(collision.contacts.Any() == false)
		{
			return;
		}
		
		Collider otherCollider = collision.contacts.First().otherCollider;
		
		
		// This is stored even when the object is dead, so a dead hit blocks later ones without
		// raising the event.
		CollidedStageObject = otherCollider.transform.GetComponentInParent<StageObjectBase>();
		
		if(CollidedStageObject != null && CollidedStageObject.IsDead == false)
		{
			OnCollided(CollidedStageObject);
		}
	}
	
	void OnCollisionStay( Collision collision )
	{
		Debug.LogWarning("Name : " + collision.gameObject.name.ToString());
		
		if( use_collision_stay == false )
		{
			return;
		}
		
		OnCollisionEnter(collision);
	}
	
	void OnTriggerEnter(Collider otherCollider)
	{
		if(HasCollided)
		{
			return;
		}
		
		CollidedStageObject = otherCollider.transform.GetComponentInParent<StageObjectBase>();
		// Unlike the collision path, this trigger path raises the event without checking IsDead.
		if(CollidedStageObject)
		{
			Debug.LogWarning("Name : " + CollidedStageObject.name.ToString());
			
			OnCollided(CollidedStageObject);
		}
	}
	
	void OnTriggerStay( Collider otherCollider)
	{
		if( use_collision_stay == false )
		{
			return;
		}
		
		OnTriggerEnter(otherCollider);
	}
}
