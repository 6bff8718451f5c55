using UnityEngine;

/// <summary>
/// Adds nothing to FrogParameter and reuses all the frog tuning values.
/// </summary>
public class StickyFrogParameter : FrogParameter
{
}
