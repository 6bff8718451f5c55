/// <summary>
/// Carries the nearest target and the in-range flag that PlantOperator copies into
/// State_Plant_SkillAttack.
/// </summary>
public class PlantSkillAttackOperation : Operation
{
    public CharacterBase NearestTarget;
    public bool InRange;
}
