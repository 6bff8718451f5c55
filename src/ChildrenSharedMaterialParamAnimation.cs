/*
 * Gives the base animation the shared materials of target's renderers, so edits reach every object
 * using them.
 */
using System.Linq;
using UnityEngine;

public class ChildrenSharedMaterialParamAnimation : ShaderParamAnimationBase
{
    protected override Material[] materials { get { return target.GetComponentsInChildren<Renderer>().Select(r => r.sharedMaterial).ToArray(); } }
}
