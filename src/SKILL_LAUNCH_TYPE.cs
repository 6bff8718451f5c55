public enum SKILL_LAUNCH_TYPE
{
	/// <summary>
	/// Explicit values 0 to 6; a new launch type takes the next free number.
	/// </summary>
	CONTINUOUS = 0, // 連続
	CHARGE_WAIT = 1, // チャージ待機
	CHARGE_BONUS = 2, // チャージボーナス
	CONSUME = 3, // 消費
	CONTINUOUS_PULL = 4, // 連続引っ張り
    CANT_TARGET = 5, // ターゲット不可
    MOVE_GAUGE = 6, // スキルゲージの一部を消化して移動する
}
