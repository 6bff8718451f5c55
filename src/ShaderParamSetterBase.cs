/*
 * Strategy for writing one shader property onto a material from a progress ratio.
 */
using UnityEngine;

public abstract class ShaderParamSetterBase : MonoBehaviour
{
    public abstract void UpdateValue(Material mat, string key, float time);
}
