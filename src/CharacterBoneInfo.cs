/*
 * Holds serialized lists of head and body bone names and exposes them through getter properties.
 */
using UnityEngine;

public class CharacterBoneInfo : DataClassBase
{
    [SerializeField]
    private string[] m_HeadBoneNames;
    [SerializeField]
    private string[] m_BodyBoneNames;

    public string[] HeadBoneNames { get { return m_HeadBoneNames; } }
    public string[] BodyBoneNames { get { return m_BodyBoneNames; } }
}
