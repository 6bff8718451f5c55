/// <summary>
/// カエルのState
/// </summary>
public class Logic_StickyFrog_State : Logic_Character_State
{
    /// <summary>
    /// ステートをStateManagerに追加するメソッド
    /// </summary>
    /// <param name="chara">キャラパラメータ</param>
    public override void Init(CharacterParameter chara)
    {
        //ステート生成と登録
        m_StateManager = new StateManager<STATE, CharacterBase>();
        // This is the same table as Logic_Frog_State plus FROG_STICKY_ATTACK; the Frog-based
        // states still work because StickyFrog derives from Frog.
        m_StateManager.AddState(STATE.WAIT, typeof(State_Character_Wait), Owner);
        m_StateManager.AddState(STATE.DAMAGE, typeof(CharacterDamageState), Owner);
        m_StateManager.AddState(STATE.FROG_JUMP_ATTACK, typeof(FrogJumpAttackState), Owner);
        m_StateManager.AddState(STATE.FROG_BUBBLE_ATTACK, typeof(FrogBubbleAttackState), Owner);
        m_StateManager.AddState(STATE.FROG_TONGUE_ATTACK, typeof(FrogTongueAttackState), Owner);
        m_StateManager.AddState(STATE.FROG_TONGUE_ATTACK_WARNING, typeof(FrogTongueAttackWarningState), Owner);
        m_StateManager.AddState(STATE.FROG_SLEEP, typeof(FrogSleepState), Owner);
        m_StateManager.AddState(STATE.FROG_SLEEP_WAIT, typeof(FrogSleepWaitState), Owner);
        // FrogStickyAttackState casts its owner to StickyFrog and uses its StickyScatter, so this
        // table suits a StickyFrog owner.
        m_StateManager.AddState(STATE.FROG_STICKY_ATTACK, typeof(FrogStickyAttackState), Owner);
        m_StateManager.AddState(STATE.DIE, typeof(State_Character_Die), Owner);
        // The frog starts in WAIT only after every state, including the sticky attack, has been
        // registered.
        m_StateManager.Change(STATE.WAIT);
    }
}
