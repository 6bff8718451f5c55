/// <summary>
/// How an AI picks whom to attack.
/// </summary>
public class AITargettingParameter
{
    public static readonly AITargettingParameter Default = new AITargettingParameter();
}
