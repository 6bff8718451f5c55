using System;

/// <summary>
/// A character's synergy: how many pieces share the material, and the rate it raises them by.
/// </summary>
[Serializable]
public class SynergyModel
{
	public int material;
	public int count;
	public int upRate;
}
