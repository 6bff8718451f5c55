using System.Collections.Generic;

/// <summary>
/// For each action name of a camera animation, the ordered names of the cuts it plays.
/// </summary>
[System.Serializable]
public class OrderingActionTable : Dictionary<string, List<string>>
{
}
