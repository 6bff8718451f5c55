/// <summary>
/// ボムステートマネージャー
/// </summary>
public class Logic_Bomb_State : Logic_Character_State
{
    #region method

    public override void Init(CharacterParameter parameter)
    {
        // A new manager replaces any existing one, so a bomb has only these four states.
        m_StateManager = new StateManager<STATE, CharacterBase>();

        // 待機、ダメージ、死亡、カウントダウンステートを持たせる
        m_StateManager.AddState(STATE.WAIT, typeof(State_Character_Wait), Owner);
        // DAMAGE and DIE use the Bomb-specific classes, which send a bomb at zero HP on into its
        // explosion handling.
        m_StateManager.AddState(STATE.DAMAGE, typeof(BombDamageState), Owner);
        m_StateManager.AddState(STATE.DIE, typeof(BombDieState), Owner);
        // BOMB_COUNT is the state BombCountDownOperations enters while the count is above zero.
        m_StateManager.AddState(STATE.BOMB_COUNT, typeof(BombCountState), Owner);

        // 待機スタートにする
        m_StateManager.Change(STATE.WAIT);
    }

    #endregion
}
