/*
 * Decides the cockatrice's action each turn. Play sorts living, uneaten friendly characters by
 * distance. It then issues one operation, chosen in priority order: a queued tail attack on the
 * trigger's targets, a petrify execution while a petrify wait is pending, or a random peck, kick
 * or petrify preparation. The tail attack flag is set by the TailAttackTrigger event, subscribed
 * in Awake, and cleared when it is used or when no targets remain.
 */
using UnityEngine;
using System;
using System.Linq;

public class CockatriceAI : MonoBehaviour, ICharacterAI
{
	private Cockatrice _owner;
    private bool _tailAttack = false;

    public TailAttackTrigger TailAttackTrigger
    {
        get { return _owner.ComponentCache.GetComponent<TailAttackTrigger>(); }
    }

    private void TailAttackTriggered(object sender, EventArgs e)
    {
        // Raises the owner's speed priority to 10 and queues a tail attack for the next Play.
        _owner.SpeedCounter.Priority = 10;
        _tailAttack = true;
    }
	
	public void Play ()
	{
		CharacterBase[] players = StageObjectManager.I.NonReserveCharacters
			.Friends()
			.Alive()
				.Where(player=>!player.Status.IsEatenByMonster)
					.Select(player=>new {player = player, distance = (player.CacheTrans.position - _owner.CacheTrans.position).magnitude})
					.OrderBy(a=>a.distance)
					.Select(a=>a.player)
					.ToArray();
		
		// With no candidate player, the turn is skipped: the state resets and the turn finishes.
		if(!players.Any())
		{
			_SkipState();
            return;
		}
		
		var nearestPlayer = players.First();
		var lastPlayer = players.Last();

        bool isIntentionalPetrification = _owner.IsPetrifyWait;

		// 前回震え時のターゲットに対して尾攻撃
        if(_tailAttack && 0 >= this.TailAttackTrigger.Targets.Count())
        {
            _tailAttack = false;
        }

        if(_tailAttack)
        {
            _owner.Operator.ExecuteOperations(new CockatriceTailOperation() {
                AttackTargetArray = TailAttackTrigger.Targets.ToArray(),
            });

            _tailAttack = false;
        }
		// (チェンジ直後は)石化行動中
		else if(isIntentionalPetrification)
		{
			_owner.Operator.ExecuteOperations(
				new CockatricePetrifyExecuteOperation() {
                    AttackTargetArray = _owner.FindPetrifyTargets(),
	            });
		}
		// 石化行動中でなく、石化できるタイミングも迎えていない場合
		else 
		{
			int nextState = 0; // 突く

			int maxHp = _owner.Parameter.GetMaxHP();
            int currentHp = _owner.Status.HP;

            // Chooses the weight table: HP 400 of 1000 gives 0.4, below 0.5, so the low-HP table
            // raises the petrify share from 10 to 30.
            float hpRatio = (float)currentHp / (float)maxHp;

			UnityRandomLottery lottery = new UnityRandomLottery();
			
			double[] weights = new double[]{50, 40, 10};
			double[] weightsLowHp = new double[]{40, 30, 30};

			if(0.5f <= hpRatio)
			{
				nextState = lottery.ChooseIndex(weights);
			}
			else
			{
				nextState = lottery.ChooseIndex(weightsLowHp);
			}
			
			int attackType = 0;
			switch(nextState)
			{
			// Lottery index 0 is peck and 1 is kick, mapped to ATTACK_TYPE values.
			case 0: attackType = Cockatrice.ATTACK_TYPE.PECK; break;
			case 1: attackType = Cockatrice.ATTACK_TYPE.KICK; break;
			
			// 石化する場合、直前にターゲットを決定して待ってる
			case 2:
				// Petrify only prepares here and aims at the nearest player's current position.
				// The execution happens on a later Play while IsPetrifyWait is set.
				_owner.Operator.ExecuteOperations(new CockatricePetrifyPrepareOperation(){
					AttackPoint = nearestPlayer.CacheTrans.position,
				});
				return;
			}
			
			var path = StageObjectUtils.FindPath(_owner, nearestPlayer);

			// The move aims at path[1], the point after the start, and carries the chosen attack
			// type to the move state.
			_owner.Operator.ExecuteOperations(new CockatriceMoveOperation() {
				TargetPoint = path[1],
				AttackType = attackType,
			});
		}
	}

	void Awake()
	{
		// Needs the Cockatrice and the TailAttackTrigger to be present on the same object when
		// Awake runs.
		_owner = this.GetComponent<Cockatrice>(true);
        this.TailAttackTrigger.Triggered += TailAttackTriggered;
	}
	
	void _SkipState()
	{
		_owner.Operator.ExecuteOperations(new CharacterStateOperation(), new FinishTurnOperation());
	}
}
