using System;

/// <summary>
/// OperationのExecuteメソッドが実装されていない場合の例外
/// </summary>
public class OperationExecuteNotImplementedException : Exception {	
	//================================================================================
	// メソッド(public)
	//================================================================================

	/// <summary>
	/// OperationExecuteNotImplementedExceptionを初期化します
	/// </summary>	
	public OperationExecuteNotImplementedException ()
	{
	}
}
