/// <summary>
/// ¼ 閃体のビットのステート遷移クラス
/// </summary>
public class Logic_GiantBit_State : Logic_Character_State
{
    /// <summary>
    /// 閃体のビットのステート遷移クラスの初期化するメソッド
    /// </summary>
    /// <param name="parameter">閃体のビットパラメータ</param>
    public override void Init(CharacterParameter parameter)
    {
        // 状態クラス初期化
        m_StateManager = new StateManager<STATE, CharacterBase>();
        // 待機状態
		m_StateManager.AddState(STATE.WAIT, typeof(GiantBitWaitState), Owner);
        // ダメージ受け状態
        m_StateManager.AddState(STATE.DAMAGE, typeof(CharacterDamageState), Owner);
        // 死亡状態
        m_StateManager.AddState(STATE.DIE, typeof(State_Character_Die), Owner);
        // チャージ状態
        m_StateManager.AddState(STATE.GIANT_BIT_CHARGE, typeof(GiantBitChargeState), Owner);
		//魔法状態
        m_StateManager.AddState(STATE.GIANT_BIT_MAGIC, typeof(GiantBitMagicState), Owner);
        // 初期状態：待機状態
        m_StateManager.Change(STATE.WAIT);
    }
}
