/*
 * Moves the owner toward a target position and gives up after 15 seconds. The speed depends on the
 * angle between the owner's facing and the target direction, boosted by a chain of angle bands.
 */
using System;
using System.Collections;
using UnityEngine;

public class CrabMove : CharacterActionBase
{
	[Serializable]
	private class AnglePower
	{
		[SerializeField]
		private float m_Angle;

		[SerializeField]
		private float range = 10f;

		[SerializeField]
		private float multiply = 1f;

		public AnglePower(float angle, float range, float multiply)
		{
			m_Angle = angle;
			this.range = range;
			this.multiply = multiply;
		}

		/// <summary>
		/// Boosts power linearly inside a band of width range centred on m_Angle. For example,
		/// m_Angle 0, range 10, multiply 2 and angle 2 turn 15 into 15 + 15 × (3/5) × 1 = 24. At
		/// the centre power is multiplied by multiply, and outside the band it is unchanged.
		/// </summary>
		public float Apply(float angle, float power)
		{
			float halfRange = range * 0.5f;
			float difference = Mathf.Abs(angle - m_Angle);
			if (difference <= halfRange)
			{
				power += power * ((halfRange - difference) / halfRange) * (multiply - 1f);
			}
			return power;
		}
	}

	[SerializeField]
	private float moveSpeed = 15f;

	[SerializeField]
	private CrabMove.AnglePower[] anglePowers;

	[SerializeField]
	private float distanceMultiply = 1f;

	private const float timeouttime = 15f;

	private float timer;

	private IHaveTarget targetHolder
	{
		get
		{
			return parameter as IHaveTarget;
		}
	}

	protected override IEnumerator ActionRoutine()
	{
		if (targetHolder == null)
		{
			yield break;
		}
		Vector3 moveDir = targetHolder.target - owner.CacheTrans.position;
		float speed = CalcSpeed(moveDir);
		owner.Move.StartMove(speed, speed * distanceMultiply);
		owner.Move.MoveDir = moveDir.normalized;
		timer = 0f;
		yield return null;
		while (owner.Move.UpdateMove())
		{
			yield return null;
			timer += Time.deltaTime;
			if (timer >= timeouttime)
			{
				break;
			}
		}
	}

	private float CalcSpeed(Vector3 direction)
	{
		float angle = Vector3.Angle(owner.CacheTrans.forward, direction);
		float speed = moveSpeed;
		// Each band is applied to the previous result, so overlapping bands compound.
		foreach (CrabMove.AnglePower anglePower in anglePowers)
		{
			speed = anglePower.Apply(angle, speed);
		}
		return speed;
	}

	protected override void OnStop()
	{
	}
}
