using UnityEngine;

/// <summary>
/// Circle that marks a skill's hit area, loaded from a prefab by SkillManager.
/// </summary>
public class SkillHitCircle : MonoBehaviour
{
	public void setActive(bool active)
	{
		gameObject.SetActive(active);
	}
}
