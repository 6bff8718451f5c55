using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Watches the monster's back: an opponent that runs into it from behind (the tail side) is taken
/// as a target, and Triggered tells the AI to strike back with the tail on its next turn. The
/// targets are kept until the monster's own turn ends.
/// </summary>
public class TailAttackTrigger : MonoBehaviour, ICollisionDetectorObserver, ITurnEndHandler
{
	private readonly List<CharacterBase> _targets = new List<CharacterBase>();

	public event EventHandler Triggered;

	/// <summary>
	/// The opponents that hit the tail and are still alive.
	/// </summary>
	public IEnumerable<CharacterBase> Targets
	{
		get { return _targets.Where(t => t && !t.IsDead); }
	}

	public void OnCollisionDetected(CollisionDetector detector, CharacterCollisionInfo info)
	{
		var owner = detector.Owner;
		var hit = info.HitCharacter;
		if (!hit || hit.PlayerType == owner.PlayerType || _targets.Contains(hit))
		{
			return;
		}
		var fromOwner = Vector3Utils.ProjectOnPlane(hit.CacheTrans.position - owner.CacheTrans.position, Vector3.up);
		if (Vector3.Dot(fromOwner, owner.CacheTrans.forward) >= 0f)
		{
			return;
		}
		_targets.Add(hit);
		if (Triggered != null)
		{
			Triggered(this, EventArgs.Empty);
		}
	}

	void ITurnEndHandler.OnTurnEnd()
	{
		_targets.Clear();
	}
}
