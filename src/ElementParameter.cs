using System.Collections.Generic;

/// <summary>
/// The skills that a character's equipped elements give.
/// </summary>
[System.Serializable]
public class ElementParameter
{
    public List<SkillModel> Skills;
    public List<ElementModel> Elements;
}
