/*
 * Steers a sling-skill projectile toward a fixed world point. Each frame it turns the bullet
 * toward target by a blend factor that grows with the square of elapsed time, then moves it along
 * its forward axis at Speed. Launch resets the timer and the inherited collision state.
 * OnSelfDestroy is raised when no enemy is alive or once limit_time has passed.
 */
using UnityEngine;
using System;
using System.Linq;

public class HomingBullet : SlingSkillBullet
{
	private float timer = 0.0f ;

	public System.Action OnSelfDestroy ;

	private float speed = 15.0f;

	private float chase_rate = 0.58f;

	private float chase_rate_offset = 0.01f;

	private bool isHoming = true ;


	private float limit_time = 2.3f ;

	[field: SerializeField]
	public Vector3 target { get; set; }

	public float Speed
	{
		get { return speed; }
		set { speed = value; }
	}

	public float ChaseRate
	{
		get { return chase_rate; }
		set { chase_rate = value; }
	}

	public void Launch()
	{
		timer = 0.0f ;
		Clear() ;
	}

	void Update() 
	{
		// This is checked before the timer advances, so with no live enemies the bullet neither
		// moves nor ages that frame.
		if(StageObjectManager.I.Characters.Enemies().Alive().Any() == false)
		{
			if( OnSelfDestroy != null )
			{
				OnSelfDestroy() ;
			}

			return ;
		}

		timer += Time.deltaTime ;

		// チェイスレート計算.
		float chase_rate = (this.chase_rate) * ((timer*timer) + chase_rate_offset) ;

		// ２乗の過程で発散する.
		// [AIP-3195]誘導弾がまっすぐ飛ばない現象対策
		if(chase_rate >= 1.0f || Vector3.SqrMagnitude(CachedTransform.position - target) < 1.0f)
		{
			// Turning stops once the factor reaches 1 or the bullet is within 1 unit of target
			// (squared distance under 1), so it keeps its current heading. With the default rate
			// of 0.58, the factor reaches 1 at a timer of about sqrt(1/0.58 - 0.01), roughly 1.31
			// s.
			chase_rate = 1.0f ;
		}
		else
		{
			Vector3 dir = (target - this.CachedTransform.position).normalized ;

			// At timer 0 the factor is 0.58 × 0.01 = 0.0058, so early turning is very slight.
			this.CachedTransform.localRotation = Quaternion.Slerp(this.CachedTransform.rotation, 
																  Quaternion.LookRotation(dir), 
			                                                	  chase_rate) ;
		}
		
		this.CachedTransform.position += this.CachedTransform.forward * Speed * Time.deltaTime ;
		
		// The check is not latched, so the event is raised again on every later frame while the
		// object keeps updating.
		if( limit_time <= timer  && OnSelfDestroy != null )
		{
			OnSelfDestroy() ;
		}
	}
}
