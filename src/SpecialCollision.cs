using UnityEngine;

/// <summary>
/// Weapon-specific special collision object, loaded from a prefab by SkillManager.
/// </summary>
public class SpecialCollision : MonoBehaviour
{
}
