/*
 * Carries the batch of operations that Operator.ExecuteOperations hands to its
 * OperationsExecuting, OperationsExecuted and OperationsIgnored handlers, so every handler of one
 * call sees the same batch.
 */
using System;

/// <summary>
/// Operationsの実行に渡すEventArgs
/// </summary>
public class OperationsExecutionEventArgs : EventArgs {
	//================================================================================
	// プロパティ
	//================================================================================
	/// <summary>
	/// 実行されるOperations
	/// </summary>

	public Operation[] Operations {
		get;
		private set;
	}
	//================================================================================
	// メソッド(public)
	//================================================================================

	/// <summary>
	/// OperationsExecutionEventArgsを初期化します
	/// </summary>
	/// <param name="operations">実行されるOperations</param>
	public OperationsExecutionEventArgs(params Operation[] operations)
	{
		// Stores the array reference itself, so handlers and the caller share one array; a params
		// call with no arguments gives an empty array, not null.
		this.Operations = operations;
	}
}
