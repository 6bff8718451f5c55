/*
 * Gives the base animation per-renderer material copies from target and its child renderers.
 */
using UnityEngine;
using System.Linq;

public class ChildrenShaderParamAnimation : ShaderParamAnimationBase
{
    protected override Material[] materials { get { return target.GetComponentsInChildren<Renderer>().Select(r => r.material).ToArray(); } }
}
