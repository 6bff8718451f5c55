using UnityEngine;

/// <summary>
/// Collision object of a skill, loaded from a prefab by SkillManager.
/// </summary>
public class SkillCollision : MonoBehaviour
{
}
