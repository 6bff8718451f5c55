/*
 * Base for character logic parts. The two-argument Init sets Owner before running the subclass
 * Init, then sets HasInitialized.
 */
using UnityEngine;

public abstract class Logic_Character_Base : MonoBehaviour
{
    public abstract void Init(CharacterParameter chara);

    public bool HasInitialized { get; protected set; }

    public void Init(CharacterParameter chara, CharacterBase owner)
    {
        Owner = owner;
        Init(chara);
        HasInitialized = true;
    }

    CharacterBase m_Owner;
    public CharacterBase Owner
    {
        get { return m_Owner; }
        set { m_Owner = value; }
    }
}
