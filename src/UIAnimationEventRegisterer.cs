using UnityEngine;

/// <summary>
/// Stands beside an AnimationEventReceiver and names the UI animation that its object's
/// animation events start, so that a player of the effect can wait for it to finish.
/// </summary>
public class UIAnimationEventRegisterer : MonoBehaviour
{
	[SerializeField]
	UIAnimationBase m_Animation;

	public UIAnimationBase GetAnimation()
	{
		return m_Animation;
	}
}
