using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws a character's path as gizmo lines in the editor; holds the points it was given.
/// </summary>
public class PathDrawer : MonoBehaviour
{
    public Color color = Color.white;

    public Vector3 offset;

    public IList<Vector3> Path { get; set; }

    private void OnDrawGizmos()
    {
        if (Path == null) return;
        Gizmos.color = color;
        for (int i = 1; i < Path.Count; i++)
        {
            Gizmos.DrawLine(Path[i - 1] + offset, Path[i] + offset);
        }
    }
}
