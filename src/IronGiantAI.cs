/*
 * Chooses the monster's action each turn. It first collects living characters from Friends() that
 * are not eaten by a monster, sorted nearest first, and skips the turn if there are none. At or
 * below 50% HP it fires a first beam, and at or below 15% a second, each limited by BeamCount.
 * Otherwise it uses the sword on the nearest target within reach, or else picks fire or dark magic
 * at 50/50 against a random target. Each choice is sent to the owner's Operator as an operation.
 */
using System;
using System.Linq;
using UnityEngine;

// 鉄巨人AI
public class IronGiantAI : MonoBehaviour, ICharacterAI
{
	/// <summary>
	/// The order must match the weights in SelectAction: index 0 is fire and index 1 is dark.
	/// </summary>
	private enum ActionType
	{
		MagicFire = 0,
		MagicDark,
		Max
	}

	private IronGiant m_owner;
	/// <summary>
	/// Seeded from the owner's random seed, so target picks repeat for the same seed. m_lottery
	/// draws the action index separately.
	/// </summary>
	private System.Random m_random;
	private UnityRandomLottery m_lottery = new UnityRandomLottery();

	private void Awake()
	{
		m_owner = this.GetComponent<IronGiant>(true);
		m_random = new System.Random(m_owner.GetRandomSeed());
	}

	// AIの行動処理
	public void Play()
	{
		// 対象が見つからなかった場合、待機して終了
		CharacterBase[] players = StageObjectManager.I
			.NonReserveCharacters.Friends().Alive()
			.Where(player => !player.Status.IsEatenByMonster)
			.Select(player => new { player = player, distance = (player.CacheTrans.position - m_owner.CacheTrans.position).magnitude })
			.OrderBy(a => a.distance).Select(a => a.player).ToArray();
		if(!players.Any())
		{
			SkipTurn();
			return;
		}

        float hpNormal = m_owner.Status.NormalizedHP;

        // ビーム
        if (hpNormal <= 0.5f && m_owner.BeamCount < 1)
        {
            // The beam target is drawn at random from all living characters in Friends(), not from
            // the filtered and sorted list.
            m_owner.Operator.ExecuteOperations(new IronGiantBeamOperation
            {
                AttackTarget = StageObjectManager.I.NonReserveCharacters.Friends().Alive().ChooseOne(m_random),
            });
            return;
        }
        // ビーム
        if (hpNormal <= 0.15f && m_owner.BeamCount < 2)
        {
            // For example, at 0.1 HP with BeamCount 1, the first check fails because 1 is not
            // below 1, so the second beam fires here. A monster that has fired no beams always
            // takes the first branch before this one.
            m_owner.Operator.ExecuteOperations(new IronGiantBeamOperation
            {
                AttackTarget = StageObjectManager.I.NonReserveCharacters.Friends().Alive().ChooseOne(m_random),
            });
            return;
        }



        // 近接対象選択
        var target = players.First();
		// players is sorted by distance, so the first entry is the nearest. Reach uses the same
		// tenths conversion as Init, for example 80 → 8 units.
		if((target.CacheTrans.position - m_owner.CacheTrans.position).magnitude <= m_owner.GetParameter(IronGiant.ATTACK_NUMBERS.SWORD_DISTANCE, 80) / 10f)
		{
			m_owner.Operator.ExecuteOperations(new IronGiantSwordOperation
			{
				AttackTarget = target,
			});
			return;
		}

		// アクションを選択して実行
		SelectAction();
    }

	// 行動不能なのでターンスキップ
	private void SkipTurn()
	{
		m_owner.Operator.ExecuteOperations(new CharacterStateOperation(), new FinishTurnOperation());
	}

	// アクションを選択して実行
	private void SelectAction()
	{
		// Equal weights give each kind of magic an even chance. The drawn index is cast to
		// ActionType.
		double[] weights = { 50, 50 };
		Operation operation = null;

		// 対象選択
		var target = StageObjectManager.I.NonReserveCharacters.Friends().Alive().ChooseOne(m_random);

		// アクションを選択
		int selectActionNo = m_lottery.ChooseIndex(weights);

		// アクションの内容を設定
		switch ((ActionType)selectActionNo)
		{
			// 炎魔法
			case ActionType.MagicFire:
				// The blast radius is stored in tenths, for example 30 → 3 units.
				operation = new IronGiantMagicOperation
				{
					TargetPoint = target.CacheTrans.position,

					AttackPower = m_owner.GetParameter(IronGiant.ATTACK_NUMBERS.MAGIC_FIRE),
					ElementAttackPower = m_owner.GetElementAttackPower(IronGiant.ATTACK_NUMBERS.MAGIC_FIRE),
					Range = m_owner.GetParameter(IronGiant.ATTACK_NUMBERS.FIRE_ST_DOWN_RANGE, 30) / 10f,
					Element = AttackAttributes.Fire,
					ReduceType = (REDUCED_PARAM_TYPE)m_owner.GetParameter((int)IronGiant.ATTACK_NUMBERS.FIRE_ST_DOWN_TYPE, (int)REDUCED_PARAM_TYPE.DEF),
					ReduceRate = m_owner.GetParameter(IronGiant.ATTACK_NUMBERS.FIRE_ST_DOWN_RATE, 20),
					ReduceTurn = m_owner.GetParameter(IronGiant.ATTACK_NUMBERS.FIRE_ST_DOWN_TURN, 3),
					ChargeRate = m_owner.GetParameter(IronGiant.ATTACK_NUMBERS.CHARGE_MAGIC_FIRE_POWER, 50),

				};
				break;
			// 暗黒魔法
			case ActionType.MagicDark:
			// An index outside the enum also falls through to dark magic.
			default:
				operation = new IronGiantMagicOperation
				{
					TargetPoint = target.CacheTrans.position,

					AttackPower = m_owner.GetParameter(IronGiant.ATTACK_NUMBERS.MAGIC_DARK),
					ElementAttackPower = m_owner.GetElementAttackPower(IronGiant.ATTACK_NUMBERS.MAGIC_DARK),
					Range = m_owner.GetParameter(IronGiant.ATTACK_NUMBERS.DARK_ST_DOWN_RANGE, 30) / 10f,
					Element = AttackAttributes.Dark,
					ReduceType = (REDUCED_PARAM_TYPE)m_owner.GetParameter((int)IronGiant.ATTACK_NUMBERS.DARK_ST_DOWN_TYPE, (int)REDUCED_PARAM_TYPE.MAGIC),
					ReduceRate = m_owner.GetParameter(IronGiant.ATTACK_NUMBERS.DARK_ST_DOWN_RATE, 20),
					ReduceTurn = m_owner.GetParameter(IronGiant.ATTACK_NUMBERS.DARK_ST_DOWN_TURN, 3),
					ChargeRate = m_owner.GetParameter(IronGiant.ATTACK_NUMBERS.CHARGE_MAGIC_DARK_POWER, 50),
				}; 
				break;
		}

		// 行動設定を発行
		m_owner.Operator.ExecuteOperations(operation);
	}
}
