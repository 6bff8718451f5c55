using UnityEngine;


/// <summary>
/// 静的クラスのイニシャライザを呼び覚ますためだけに存在するクラス
/// </summary>
/// <remarks>
/// 外部から静的初期化関数を呼ぶだけです
/// 
/// 内部にはパケットデータの静的初期化処理を含んでいます。
/// 
/// これがなかったら他の機能強化機能も使おうと思っても
/// データの準備がなくて落ちます
/// </remarks>
public static class StaticInitializer
{
	/// <summary>
	/// 静的な機能強化機能初期化処理
	/// </summary>
	public static void Initialize()
	{
		// パケットデータの静的イニシャライザを呼ぶ
		Coop_Model_OperationPacket.Initialize_Coop_Model_OperationPacket();
	}
}
