/*
 * Builds the state table for a friendly human NPC in two steps. Init only creates an empty state
 * manager, and InitState fills it and enters WAIT. The NPC's AI setting decides whether the five
 * attack states are NoAttackState or the weapon attack states. Wait, hold, damage and die are the
 * same either way.
 */
namespace SRPG
{
	public class Logic_FriendlyHumanNPC_State : Logic_Character_State
	{
		public Logic_FriendlyHumanNPC_State ()
		{
		}

		public override void Init (CharacterParameter chara)
		{
			m_StateManager = new StateManager<STATE, CharacterBase> ();
		}

		public void InitState ()
		{
			// Owner must be a FriendlyHumanNPC; the as cast yields null otherwise.
			var ai = (Owner as FriendlyHumanNPC).Parameter.GetAI();

			if (ai == FriendlyNPCParameter.AI.FollowPlayer_NoAttack)
			{
				m_StateManager.AddState (STATE.PLAYER_ATTACK_BLADE, typeof (NoAttackState), Owner);
				m_StateManager.AddState (STATE.PLAYER_ATTACK_LANCE, typeof (NoAttackState), Owner);
				m_StateManager.AddState (STATE.PLAYER_ATTACK_HAMMER, typeof (NoAttackState), Owner);
				m_StateManager.AddState (STATE.PLAYER_ATTACK_GLOVE, typeof (NoAttackState), Owner);
                m_StateManager.AddState(STATE.PLAYER_ATTACK_ROD, typeof(NoAttackState), Owner);
			}
			else
			{
				m_StateManager.AddState (STATE.PLAYER_ATTACK_BLADE, typeof (BladeAttackState), Owner);
				m_StateManager.AddState (STATE.PLAYER_ATTACK_LANCE, typeof (LanceAttackState), Owner);
				m_StateManager.AddState (STATE.PLAYER_ATTACK_HAMMER, typeof (HammerAttackState), Owner);
				m_StateManager.AddState (STATE.PLAYER_ATTACK_GLOVE, typeof (GloveAttackState), Owner);
                m_StateManager.AddState(STATE.PLAYER_ATTACK_ROD, typeof(RodAttackState), Owner);
			}

			m_StateManager.AddState (STATE.WAIT, typeof (State_Character_Wait), Owner);
			m_StateManager.AddState (STATE.ATTACK_HOLD, typeof (AttackRubberPullingState), Owner);
			m_StateManager.AddState (STATE.DAMAGE, typeof (CharacterDamageState), Owner);
			m_StateManager.AddState (STATE.DIE, typeof (HumanDieState), Owner);

			// Entering WAIT comes last, once every state is registered.
			m_StateManager.Change (STATE.WAIT);
		}
	}
}
