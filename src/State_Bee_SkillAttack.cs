/// <summary>
/// On its first entry this state builds a sub-state manager holding the normal-attack and
/// call-worker sub-states for the same owner. Later entries reuse that manager instead of
/// rebuilding it.
/// </summary>
public class State_Bee_SkillAttack : State<CharacterBase>
{
	private enum SUB_STATE
	{
		WAIT,
		NORMAL_ATTACK,
		CALL_WORKER_ATTACK,
	};

	private StateManager<SUB_STATE,CharacterBase> m_SubStateManager = null;

	// どの攻撃をするのかを決めるステート.
	private enum ATTACK_TYPE
	{
		NORMAL_ATTACK,
		CALL_WORKER_ATTACK,
	};

	public override void OnEnter()
	{
		if (m_SubStateManager == null) {
			m_SubStateManager = new StateManager<SUB_STATE, CharacterBase>();
			m_SubStateManager.AddState(SUB_STATE.NORMAL_ATTACK, typeof(SubState_Bee_NormalAttack), Owner);
			m_SubStateManager.AddState(SUB_STATE.CALL_WORKER_ATTACK, typeof(SubState_Bee_CallWorker), Owner);
		}
	}
}
