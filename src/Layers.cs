using UnityEngine;

/// <summary>
/// Looks up layer numbers by name, failing loudly on a name the project does not define.
/// </summary>
public static class Layers
{
    public static int GetLayer(string name)
    {
        int layer = LayerMask.NameToLayer(name);
        if (layer < 0)
        {
            throw new System.ArgumentException(string.Format("The layer `{0}' is not defined.", name));
        }
        return layer;
    }
}
