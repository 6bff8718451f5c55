using System;

[Serializable]
public class SynergyModel
{
}
