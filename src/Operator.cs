/*
 * Dispatches batches of Operation objects. ExecuteOperations first offers each operation to the
 * overridable ExecuteOperation, and when that returns false it falls back to the operation's own
 * Execute, logging a warning if neither handles it. Events raised before and after the batch let
 * other code observe dispatch, and while IgnoreOperations is set a single Ignored event replaces
 * running the batch.
 */
using System;

/// <summary>
/// Double DispatchのDispatcher
/// </summary>
public class Operator : UnityEngine.MonoBehaviour {
	//================================================================================
	// 変数
	//================================================================================
	/// <summary>
	/// Operationを処理しない
	/// </summary>
	private bool _ignoreOperations = false;
	/// <summary>
	/// Nesting depth of ExecuteOperations calls; raised on entry and lowered in the finally block
	/// so it is restored even when an operation or handler throws.
	/// </summary>
	private int _executionLevel;

	/// <summary>
	/// OperationsExecutingイベント
	/// </summary>
	public event EventHandler<OperationsExecutionEventArgs> OperationsExecuting;

	/// <summary>
	/// OperationsExecutedイベント
	/// </summary>
	public event EventHandler<OperationsExecutionEventArgs> OperationsExecuted;

	/// <summary>
	/// OperationsIgnoredイベント
	/// </summary>
	public event EventHandler<OperationsExecutionEventArgs> OperationsIgnored;

	/// <summary>
	/// While true, ExecuteOperations runs no operation and raises only OperationsIgnored, skipping
	/// the Executing and Executed events.
	/// </summary>
	public bool IgnoreOperations {
		get {
			return (this._ignoreOperations);
		}
		set {
			this._ignoreOperations = value;
		}
	}
	//================================================================================
	// メソッド(public)
	//================================================================================

	/// <summary>
	/// Operationsを実行します
	/// </summary>
	/// <param name="operations">実行されるOperations</param>
	public void ExecuteOperations(params Operation[] operations)
	{
		try {
			this._executionLevel++;
			var e = new OperationsExecutionEventArgs(operations);
			if (this.IgnoreOperations) {
				this.OnOperationsIgnored(e);
			} else {
				this.OnOperationsExecuting(e);
				foreach (var operation in operations) {
					bool executed = this.ExecuteOperation(operation);
					// Only operations the dispatcher did not handle reach the fallback; a base
					// Execute throws OperationExecuteNotImplementedException, which is caught so
					// the warning is logged, while any other exception propagates and
					// OperationsExecuted is not raised.
					if (!executed) {
						try {
							operation.Execute(this);
							continue;
						} catch (OperationExecuteNotImplementedException) {
						}
						UnityEngine.Debug.LogWarning(string.Format("Operation `{0}' not handled by the operator.", operation.GetType()), this);
					}
				}
				this.OnOperationsExecuted(e);
			}
		} finally  {
			this._executionLevel--;
		}
	}
	/// <summary>
	/// Operationを実行します
	/// </summary>
	/// <param name="operation">実行されるOperation</param>
	/// <returns>成功した場合はtrue、それ以外はfalse</returns>
	protected virtual bool ExecuteOperation(Operation operation)
	{
		// The base dispatcher handles nothing, so every operation goes to its own Execute unless a
		// subclass overrides this and returns true.
		return (false);
	}
	/// <summary>
	/// OperationsExecutingイベントの呼び出し
	/// </summary>
	/// <param name="e">EventArgs</param>
	protected virtual void OnOperationsExecuting(OperationsExecutionEventArgs e)
	{
		// Does nothing when no handler is subscribed.
		if (this.OperationsExecuting != null) {
			this.OperationsExecuting(this, e);
		}
	}
	/// <summary>
	/// OperationsExecutedイベントの呼び出し
	/// </summary>
	/// <param name="e">EventArgs</param>
	protected virtual void OnOperationsExecuted(OperationsExecutionEventArgs e)
	{
		if (this.OperationsExecuted != null) {
			this.OperationsExecuted(this, e);
		}
	}
	/// <summary>
	/// OperationsIgnoredイベントの呼び出し
	/// </summary>
	/// <param name="e">EventArgs</param>
	protected virtual void OnOperationsIgnored(OperationsExecutionEventArgs e)
	{
		if (this.OperationsIgnored != null) {
			this.OperationsIgnored(this, e);
		}
	}
}
