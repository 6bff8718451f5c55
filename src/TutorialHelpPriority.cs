/// <summary>
/// The help a battle shows in the tutorial's place, by the number TutorialManager.SetHelp reads.
/// </summary>
public static class TutorialHelpPriority
{
    /// <summary>The recovery help, for a player low on HP.</summary>
    public const int LackOfHP = 0;
}
