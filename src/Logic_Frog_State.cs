/// <summary>
/// カエルのState
/// </summary>
public class Logic_Frog_State : Logic_Character_State
{
    /// <summary>
    /// ステートをStateManagerに追加するメソッド
    /// </summary>
    /// <param name="chara">キャラパラメータ</param>
    public override void Init(CharacterParameter chara)
    {
        //ステート生成と登録
        m_StateManager = new StateManager<STATE, CharacterBase>();
        // Each STATE key maps to the type the manager uses for it; this table has no
        // FROG_STICKY_ATTACK, which only Logic_StickyFrog_State registers.
        m_StateManager.AddState(STATE.WAIT, typeof(State_Character_Wait), Owner);
        m_StateManager.AddState(STATE.DAMAGE, typeof(CharacterDamageState), Owner);
        m_StateManager.AddState(STATE.FROG_JUMP_ATTACK, typeof(FrogJumpAttackState), Owner);
        m_StateManager.AddState(STATE.FROG_BUBBLE_ATTACK, typeof(FrogBubbleAttackState), Owner);
        m_StateManager.AddState(STATE.FROG_TONGUE_ATTACK, typeof(FrogTongueAttackState), Owner);
        m_StateManager.AddState(STATE.FROG_TONGUE_ATTACK_WARNING, typeof(FrogTongueAttackWarningState), Owner);
        // FROG_SLEEP and FROG_SLEEP_WAIT work as a pair: FrogSleepState moves the frog into
        // FROG_SLEEP_WAIT between its sleeping turns.
        m_StateManager.AddState(STATE.FROG_SLEEP, typeof(FrogSleepState), Owner);
        m_StateManager.AddState(STATE.FROG_SLEEP_WAIT, typeof(FrogSleepWaitState), Owner);
        m_StateManager.AddState(STATE.DIE, typeof(State_Character_Die), Owner);
        // Change runs only after all states are added, so WAIT is already registered when the frog
        // starts in it.
        m_StateManager.Change(STATE.WAIT);
    }
}
