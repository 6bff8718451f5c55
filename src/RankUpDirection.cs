using System.Collections;
using UnityEngine;

/// <summary>
/// The ranking's rank-up scene: shows the previous and the new rank, plays its parts in order,
/// and its closing part when asked.
/// </summary>
public class RankUpDirection : UIAnimationBase
{
	[SerializeField]
	RankNumberGroup prevRank;

	[SerializeField]
	RankNumberGroup currentRank;

	[SerializeField]
	ParticleSystem[] particleEffects = new ParticleSystem[0];

	[SerializeField]
	UIAnimationBase[] openAnimations = new UIAnimationBase[0];

	[SerializeField]
	UIAnimationBase closeAnimation;

	public void SetRanks(int prev, int current)
	{
		prevRank.SetNumber(prev);
		currentRank.SetNumber(current);
	}

	public void EnableParticleEffects(bool enable)
	{
		foreach (var effect in particleEffects)
		{
			effect.gameObject.SetActive(enable);
		}
	}

	protected override IEnumerator AnimationRoutine()
	{
		foreach (var animation in openAnimations)
		{
			// Each part runs at this scene's speed, so holding the screen speeds up the whole scene.
			animation.speed = speed;
			yield return animation.Play();
		}
	}

	public Coroutine Close()
	{
		if (closeAnimation == null)
		{
			return null;
		}
		closeAnimation.speed = speed;
		return closeAnimation.Play();
	}
}
