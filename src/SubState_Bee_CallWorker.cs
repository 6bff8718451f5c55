/*
 * Runs the bee's call-worker turn as a per-frame step machine. Entering the state initialises the
 * workers once and starts at START_MOVING, which launches a ComeBackHome coroutine for each
 * worker. Each worker's EndWorkerMove lowers the counter, and at zero the queen grows. When the
 * growth tween finishes it switches to ATTACK, which counts down the turn counter. FINAL returns
 * to WAIT and finishes the turn.
 */
using System;
using UnityEngine;

public class SubState_Bee_CallWorker : State<CharacterBase>
{
	private enum SUB_STATE
	{
		WAIT,
		// 帰宅開始.
		START_MOVING,
		// 帰宅完了待ち.
		WAIT_MOVING,
		// 女王が大きくなる.
		GROW_UP,
		// 攻撃開始.
		ATTACK,
		// 終了.
		FINAL,
	}

	private SUB_STATE m_SubState;
	private int m_MovingWorker;
	private bool m_IsInit;

	public override void OnEnter()
	{
		var self = Owner as Bee;
		if (!m_IsInit) {
			foreach (var w in self.WorkerBee) {
				w.Init(this);
			}
			m_IsInit = true;
		}
		m_SubState = SUB_STATE.START_MOVING;
	}

	void Update() {
		var bee = Owner as Bee;
		switch (m_SubState) {
		case SUB_STATE.START_MOVING:
			// The counter is set before any coroutine starts, so every EndWorkerMove decrements it
			// from the full worker count.
			m_MovingWorker = bee.WorkerBee.Length;
			var loopindex = 0;
			foreach (var w in bee.WorkerBee) {
				// Integer division spreads the workers evenly only when the count divides 360. For
				// example, 4 workers get 90° steps, but 7 workers get 51°.
				var angle = 360 / bee.WorkerBee.Length * loopindex;
				var beeposition = Quaternion.AngleAxis(angle, Vector3.up) * Owner.CacheTrans.forward * -7;
				StartCoroutine(w.ComeBackHome(beeposition));
				loopindex++;
			}
			m_SubState = SUB_STATE.WAIT_MOVING;
			break;
		case SUB_STATE.WAIT_MOVING:
			if (m_MovingWorker == 0) {
				m_SubState = SUB_STATE.GROW_UP;
			}
			break;
		case SUB_STATE.GROW_UP:
			GrowUp();
			// WAIT keeps Update idle until the tween's oncomplete sets ATTACK.
			m_SubState = SUB_STATE.WAIT;
			break;
		case SUB_STATE.ATTACK:
			bee.AttackWaitTurnCount -= 1;
			// The attack fires each time the counter reaches zero and then resets. With
			// CompleteHomeTurnNum 3, every third ATTACK pass fires.
			if (bee.AttackWaitTurnCount <= 0) {
				bee.AttackWaitTurnCount = bee.BeeParam.CompleteHomeTurnNum;
				AttackToAll();
			}
			m_SubState = SUB_STATE.FINAL;
			break;
		case SUB_STATE.FINAL:
			Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
			Owner.Operator.ExecuteOperations(new FinishTurnOperation());
			// WAIT leaves Update idle until the next OnEnter sets START_MOVING again.
			m_SubState = SUB_STATE.WAIT;
			break;
		}
	}

	public void EndWorkerMove() {
		m_MovingWorker--;
	}

	private void GrowUp() {
		var scale = Owner.CacheTrans.localScale;
		var scaleUp = new Vector3(scale.x, scale.y + 1, scale.z);
		// The tween raises scale.y by 1 over 0.5 s and writes each value to localScale.
		iTween.ValueTo(gameObject, iTween.Hash("from", scale
            , "to", scaleUp
            , "time", 0.5f
            , "name", "BeeGrowUp"
            , "onupdate", (Action<Vector3>)((value) => {
				Owner.CacheTrans.localScale = value;
			})
            , "oncomplete", (Action)(() => {
				m_SubState = SUB_STATE.ATTACK;
			})
            , "easetype", iTween.EaseType.easeInOutQuart));
	}

	private void AttackToAll() {
	}
}
