/*
 * Runs one bite through a small sub-state machine. OnEnter sets START, Update launches StartBite
 * and parks in BITING, and the coroutine sets END after the motion, at which point Update calls
 * End. SetTarget must be called before entry, and OnExit clears the target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class State_Wolf_Bite : State<CharacterBase> {
	[SerializeField] SUB_STATE _subState;
	private CharacterBase _target;
	
	enum SUB_STATE {
		NONE,
		START,
		BITING,
		END,
	}

	public Wolf Owner { get { return (Wolf)base.Owner; } }

	public void SetTarget(CharacterBase target) {
		_target = target;
	}

	public override void OnEnter() {
		base.OnEnter();
		_subState = SUB_STATE.START;
	}

	void Update() {
		switch(_subState) {
			case SUB_STATE.START:
				StartCoroutine(StartBite());
				_subState = SUB_STATE.BITING;
				break;
			
			case SUB_STATE.BITING:
				break;
				
			case SUB_STATE.END:
				End();
				break;
		}
	}
	
	public override void OnExit() {
		base.OnExit();
		_target = null;
	}

	IEnumerator StartBite() {
		Owner.Effect.BeginBite();
		Owner.Animation.PlayBite();
		Owner.Sound.BiteAttackSE();
		// Damage lands at once, before the 0.9 second motion wait rather than after it.
		DealDamage(_target);
			
		yield return new WaitForSeconds(Logic_Wolf_Animation.DURATION_MOTION_BITE);
			
		Owner.Animation.StopBite();
		_subState = SUB_STATE.END;
	}

	void End() {
		// Queues a default state operation and a turn finish on the wolf's own operator.
		Owner.Operator.ExecuteOperations(new Operation[] {
			new CharacterStateOperation(),
			new FinishTurnOperation(),
		});
	}

	void DealDamage(CharacterBase target) {
		var infos = new List<AttackInfo>();
		infos.Add(new AttackInfo() {
			Attack = Owner.GetElementAttackPower(Wolf.ATTACK_NUMBERS.Bite),
			Attributes = Owner.attributes[0],
		});
		// The base attack takes the Bite entry of AttackPowers, or the default value when the list
		// is shorter. The elemental part above uses the wolf's first attribute.
		var info = new AttackInfo() {
			Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(Wolf.ATTACK_NUMBERS.Bite),
		};
		var operation = Owner.CreateDamageOperation(target, info, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE, 3f, 0.8f, infos.ToArray());
		var effectParameter = Owner.Effect.CreateHitEffectParameter();
		Owner.PlayAttrEffect(infos, target);
		target.Operator.ExecuteOperations(new Operation[] {
			operation,
			effectParameter,
		});
	}
}
