/*
 * Component that exposes, read-only, a GameObject assigned in the Inspector as its effect root.
 */
using UnityEngine;

public class EffectObjectLinker : MonoBehaviour
{
    [SerializeField]
    private GameObject m_EffectObjectRoot;

    public GameObject EffectObjectRoot
    {
        get
        {
            return m_EffectObjectRoot;
        }
    }
}
