/*
 * Picks the bit's action for each turn. A linked bit only passes its turn. If any IronGiant is
 * alive, the bit charges the nearest one; otherwise it casts magic at one friend character chosen
 * at random. That random pick uses a System.Random seeded from the owner's seed, so the same seed
 * repeats the same choices.
 */
using UnityEngine;
using System.Linq;
using System;

public class GiantBitAI : MonoBehaviour, ICharacterAI
{
	GiantBit m_owner;
	System.Random m_random;
	UnityRandomLottery lottery = new UnityRandomLottery();

	void Awake()
	{
		// The owner must be found first, because the random seed comes from it.
		m_owner = this.GetComponent<GiantBit>(true);
		m_random = new System.Random(m_owner.GetRandomSeed());
	}

	public void Play()
	{
		if (m_owner.IsCharge())
		{
			SkipTurn();
			return;
		}
		var ironGiants = 
			StageObjectManager.I.Characters
			.Where(c => c is IronGiant)
			.Alive()
			.Cast<IronGiant>();

		if (ironGiants.Any())
		{
			// Sorts by squared distance, which gives the same order as true distance without a
			// square root, so First() is the nearest giant.
			var targets = 
				ironGiants
				.Select(t => new
				{
					t = t,
					distance = (t.CacheTrans.position - m_owner.CacheTrans.position).sqrMagnitude
				})
				.OrderBy(a => a.distance)
				.Select(a => a.t)
				.ToArray();

			m_owner.Operator.ExecuteOperations(new GiantBitChargeOperation
			{
				ChargeTarget = targets.First()
			});
		}
		else
		{
            SelectAction();
		}
	}

    void SelectAction()
    {
        //通常行動のトランザクション開始
        CharacterBase target = StageObjectUtils.Alive
            (StageObjectUtils.Friends
            (StageObjectManager.I.NonReserveCharacters))
            .ChooseOne(m_random);
        m_owner.Operator.ExecuteOperations(new GiantBitMagicOperation
        {
            AttackTarget = target
        });
    }

	void SkipTurn()
	{
		m_owner.Operator.ExecuteOperations(
			new CharacterStateOperation(),
			new FinishTurnOperation());
	}
}
