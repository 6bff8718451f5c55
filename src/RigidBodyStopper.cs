using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Removes this object's rigidbody and constant force when any registered condition holds, or when
/// ForceStop is called. willStop fires before removal and onStopped fires after it.
/// </summary>
public class RigidBodyStopper : MonoBehaviour
{
	private List<Predicate<GameObject>> updateConditions;
	
	private List<Predicate<Collision>> collideConditions;
	
	public event Action<GameObject> willStop;
	
	public event Action<GameObject> onStopped;
	
	void Awake()
	{
		updateConditions = new List<Predicate<GameObject>>();
		collideConditions = new List<Predicate<Collision>>();
	}
	
	void Update()
	{
		// After StopRigidbody has destroyed the body, this ends all further update checks.
		if (rigidbody == null) {
			return;
		}
		// Stops if any condition returns true. With no conditions, TrueForAll is true and nothing
		// happens.
		if (!updateConditions.TrueForAll(delegate(Predicate<GameObject> p) {
			return !p(gameObject);
		})) {
			if (willStop != null) {
				willStop(gameObject);
			}
			StopRigidbody();
		}
	}
	
	void OnCollisionEnter(Collision collision)
	{
		if (!collideConditions.TrueForAll(delegate(Predicate<Collision> p) {
			return !p(collision);
		})) {
			if (willStop != null) {
				willStop(gameObject);
			}
			StopRigidbody();
		}
	}
	
	public void ForceStop()
	{
		if (willStop != null) {
			willStop(gameObject);
		}
		StopRigidbody();
	}
	
	void StopRigidbody()
	{
		if (constantForce != null) {
			Destroy(constantForce);
		}
		if (rigidbody != null) {
			Destroy(rigidbody);
		}
		if (onStopped != null) {
			onStopped(gameObject);
		}
	}
	
	public void AddUpdateCondition(Predicate<GameObject> condition)
	{
		// Duplicates are ignored, so each delegate is evaluated once per check.
		if (!updateConditions.Contains(condition)) {
			updateConditions.Add(condition);
		}
	}
	
	public void RemoveUpdateCondition(Predicate<GameObject> condition)
	{
		if (updateConditions.Contains(condition)) {
			updateConditions.Remove(condition);
		}
	}
	
	public void AddCollideCondition(Predicate<Collision> condition)
	{
		if (!collideConditions.Contains(condition)) {
			collideConditions.Add(condition);
		}
	}
	
	public void RemoveCollideCondition(Predicate<Collision> condition)
	{
		if (collideConditions.Contains(condition)) {
			collideConditions.Remove(condition);
		}
	}
}
