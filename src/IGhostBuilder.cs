/*
 * Supplies a mesh, its materials and a settable origin layer for a ghost.
 */
using UnityEngine;

public interface IGhostBuilder
{
    int OriginLayer { get; set; }
    Mesh GetMesh ();
    Material[] GetMaterials ();
}
