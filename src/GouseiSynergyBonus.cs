using UnityEngine;

/// <summary>
/// Shows a synergy bonus as a percentage, hiding itself when it rounds to zero or less: 1.2 shows
/// 20%, and 1.004 rounds to 0 and hides. When appear is set, the text animations stop, the appear
/// animation plays, and they restart once it completes.
/// </summary>
public class GouseiSynergyBonus : MonoBehaviour 
{
	/// <summary>
	/// ボーナス文字列「おまかせボーナス」
	/// </summary>
	[SerializeField]
	exSpriteFont textBonusString;

	/// <summary>
	/// ボーナスの割合「20%」
	/// </summary>
	[SerializeField]
	exSpriteFont textBonusValue;

	[SerializeField]
	PunchTweenWrapperBase appearAnimation;

	[SerializeField]
	exSpriteFontColorTween[] textAnimations;

  public void SetBonus(float bonus, bool appear)
  {
		var bonusPercentage = Mathf.RoundToInt((bonus - 1) * 100);

    if (bonusPercentage <= 0)
    {
      gameObject.SetActive(false);
      return;
    }

    gameObject.SetActive(true);
    this.textBonusValue.text = bonusPercentage + "%";
    this.textBonusValue.Commit();

		if (appear)
		{
			foreach (var animation in textAnimations)
				animation.Stop();

			this.appearAnimation.AnimationCompleted += () =>
			{
				foreach(var animation in textAnimations)
					animation.Play();
			};

			this.appearAnimation.Play();
		}
  }
}
