/// <summary>
/// Dispatch用のOperation基底クラス
/// </summary>
public abstract class Operation {	
	//================================================================================
	// メソッド(public)
	//================================================================================

	/// <summary>
	/// Operationを初期化します
	/// </summary>
	protected Operation()
	{
	}
	/// <summary>
	/// Operatorを使用してOperationを実行します
	/// </summary>
	/// <param name="opr">実行に使うOperator</param>
	/// <exception cref="OperationExecuteNotImplementedException">Executeメソッドを実装していない場合</exception>
	public virtual void Execute (Operator opr)
	{
		// Operator.ExecuteOperations catches this specific exception to log an unhandled-operation
		// warning, so overrides must not throw it once they really handle the operation.
		throw new OperationExecuteNotImplementedException();
	}
}
