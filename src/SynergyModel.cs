using System;

[Serializable]
public class SynergyModel
{
	public int material;
}
