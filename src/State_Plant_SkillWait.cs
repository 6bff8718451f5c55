/// <summary>
/// An empty plant state over State&lt;CharacterBase&gt;; all of its behaviour comes from the base.
/// </summary>
public class State_Plant_SkillWait : State<CharacterBase>
{
}
