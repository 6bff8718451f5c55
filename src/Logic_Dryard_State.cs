/// <summary>
/// ドライヤード用ステートマシン
/// </summary>
public class Logic_Dryard_State : Logic_Character_State
{
    /// <summary>
    /// Builds a fresh state manager, registers one state class per STATE key and starts in WAIT.
    /// The Dryard states switch between these keys, for example back to WAIT when a move ends.
    /// </summary>
    public override void Init(CharacterParameter parameter)
    {
        // Assigning a new manager drops the reference to any manager from an earlier Init.
        m_StateManager = new StateManager<Logic_Character_State.STATE, CharacterBase>();

        // WAIT must be registered for the final Change to succeed. DIE uses the generic
        // State_Character_Die rather than a Dryard-specific class.
        m_StateManager.AddState(Logic_Character_State.STATE.WAIT, typeof(DryardWaitState), Owner);
        //移動
        m_StateManager.AddState(Logic_Character_State.STATE.DRYARD_MOVE, typeof(DryardMoveState), Owner);
        //攻撃
        m_StateManager.AddState(Logic_Character_State.STATE.ATTACK, typeof(DryardAttackState), Owner);
        //ダメージ
        m_StateManager.AddState(Logic_Character_State.STATE.DAMAGE, typeof(DryardDamageState), Owner);
        //死亡
        m_StateManager.AddState(Logic_Character_State.STATE.DIE, typeof(State_Character_Die), Owner);
        //ガード
        m_StateManager.AddState(Logic_Character_State.STATE.DRYARD_GUARD, typeof(DryardGuardState), Owner);
        //花粉攻撃
        m_StateManager.AddState(Logic_Character_State.STATE.DRYARD_POLLEN, typeof(DryardPollenState), Owner);
        //呼び出し
        m_StateManager.AddState(Logic_Character_State.STATE.DRYARD_RECALL, typeof(DryardRecallState), Owner);
        //花状態
        m_StateManager.AddState(Logic_Character_State.STATE.DRYARD_FLOWER, typeof(DryardFlowerState), Owner);
        //全体攻撃
        m_StateManager.AddState(Logic_Character_State.STATE.DRYARD_RANGE_ATTACK, typeof(DryardRangeAttackState), Owner);
        //直線攻撃
        m_StateManager.AddState(Logic_Character_State.STATE.DRYARD_STRAIGHT_ATTACK, typeof(DryardStraightAttackState), Owner);

        //最初は待機状態で開始
        m_StateManager.Change(Logic_Character_State.STATE.WAIT);
    }
}
