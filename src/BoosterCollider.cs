/*
 * Back-reference from a booster's spawned wall to its Booster.
 */
using UnityEngine;

public class BoosterCollider : MonoBehaviour
{
    private Booster m_Owner;

    public Booster Owner
    {
        get { return this.m_Owner; }        
        set { this.m_Owner = value; }
    }
}
