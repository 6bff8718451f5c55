/*
 * Back-reference from a block's spawned wall to its Block.
 */
using UnityEngine;

public class BlockCollider : MonoBehaviour {

    Block m_Owner;

    public Block Owner 
    {
        get { return this.m_Owner; }
        set { this.m_Owner = value; }
    }
}
