/*
 * Turn decision for the gray wolf type. Half the time it tries to bite the nearest enemy in the
 * bite fan. It charges along the points from ChargePointFinder if the roll fails or no enemy is in
 * range.
 */
using System.Linq;
using UnityEngine;

public class WolfGrayAI : MonoBehaviour, ICharacterAI
{
	private Wolf _owner;
	public ChargePointFinder ChargePointFinder { get { return _owner.ComponentCache.GetComponent<ChargePointFinder>(true); } }

	void Awake()
	{
		_owner = UnityUtils.GetComponent<Wolf>(this, true);
	}

	public void Play()
	{
		var random = new UnityRandomLottery();
		if (random.TrueOrNot(50))
		{
			var target = _owner.GetBiteAttackTargets().FirstOrDefault();
			if (target != null)
			{
				BiteAttack(target);
				return;
			}
		}

		ChargeAttack();
	}

	private void ChargeAttack()
	{
		// The points from ChargePointFinder are passed to the charge operation unchanged.
		var targets = ChargePointFinder.GetTargetPoints();
		_owner.Operator.ExecuteOperations(
			new WolfChargeOperation() { TargetPoints = targets }
		);
	}

	private void BiteAttack(CharacterBase target)
	{
		_owner.Operator.ExecuteOperations(
			new WolfBiteWaitOperation { Target = target }
		);
	}
}
