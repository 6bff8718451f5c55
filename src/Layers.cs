using UnityEngine;

/// <summary>
/// Layer numbers by name, from the engine's layer table (-1 for a name it does not hold).
/// </summary>
public static class Layers
{
    public static int GetLayer(string name)
    {
        return LayerMask.NameToLayer(name);
    }
}
