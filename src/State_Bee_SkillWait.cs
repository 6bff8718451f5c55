/// <summary>
/// The bee's skill-wait state, which keeps the default State behaviour.
/// </summary>
public class State_Bee_SkillWait : State<CharacterBase> {
	
}
