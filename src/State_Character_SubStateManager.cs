using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// サブステート管理ステート
/// 
/// </summary>
/// <typeparam name="TSubState">サブステートの遷移で使用する列挙型。</typeparam>
public abstract class State_Character_SubStateManager<TSubState> : State_Monster_SkillAttack
{
	/// <summary>
	/// Null only for a reference-type TSubState; for an enum it holds the default value until the
	/// first sub-state has run, which _hasLastSubState tells apart.
	/// </summary>
	private TSubState _lastSubState;
	private bool _hasLastSubState;
	private Dictionary<TSubState, TSubState> _transitions = new Dictionary<TSubState, TSubState>();

	/// <summary>最後に処理されたサブステートを取得する。</summary>
	public TSubState LastSubState { get { return this._lastSubState; } }

	/// <summary>
	/// ステートの開始時に呼ばれるメソッド。
	/// </summary>
	public override void OnEnter() {

		// OnEnter does not start the logic; MainLogic starts it.
		this.CheckCoopMode();
	}

	/// <summary>論理開始処理。主にOnEnterImplを開始する。</summary>
	public override void MainLogic()
	{
		this.StartCoroutine(this.OnEnterImpl());
	}

	/// <summary>ステートの終了時に呼ばれるメソッド。</summary>
	public override void OnExit()
	{
		// Every exit from this state ends the owner's turn.
		this.Owner.Operator.ExecuteOperations(new FinishTurnOperation());
	}
	
	/// <summary>サブステートの遷移を登録する。</summary>
	protected void AddTransition(TSubState subState, TSubState nextSubState)
	{
		// Setting the same sub-state again replaces its earlier next state.
		this._transitions[subState] = nextSubState;
	}

	/// <summary>デフォルトの遷移先を返すメソッド。</summary>
	protected virtual TSubState GetDefaultTransition()
	{
		return default(TSubState);
	}

	/// <summary>強制遷移を返すメソッド。</summary>
	protected virtual bool TryGetForcedTransition(out TSubState nextState)
	{
		nextState = default(TSubState);
		return false;
	}
	
	/// <summary>
	/// サブステートの開始時に呼ばれるメソッド。
	/// </summary>
	/// <param name="subState">遷移先の状態。</param>
	protected virtual IEnumerator OnSubStateEnter(TSubState subState)
	{
		yield break;
	}

	/// <summary>
	/// OnEnterの中身。サブステートでの遷移先を決めて、OnSubStateEnterを呼んで、決められた遷移に移動する。
	/// </summary>
	private IEnumerator OnEnterImpl()
	{
		TSubState next;
		// A forced transition takes priority over both the table and the default.
		var forced = this.TryGetForcedTransition(out next);
		if (!forced) {
			// The table is followed from the last sub-state; when there is no entry for it, the
			// default is used.
			if (this._hasLastSubState && this._lastSubState != null && this._transitions.ContainsKey(this._lastSubState)) {
				// 2回目以降はtransitionから取得
				next = this._transitions[this._lastSubState];
			}
			else {
				// 1ステップ目はデフォルト値
				next = this.GetDefaultTransition();
			}
		}
		yield return this.StartCoroutine(this.OnSubStateEnter(next));

		// Recorded only after the sub-state coroutine has finished, so a run that stops part way
		// keeps the earlier value.
		this._lastSubState = next;
		this._hasLastSubState = true;
		// After each sub-state the owner goes back to waiting.
		this.Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
	}
}
