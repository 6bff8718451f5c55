/*
 * Adapts ColorTweenBase to an exSpriteFont: the default is the top color only, and each tweened
 * color sets both the top and bottom colors, which flattens any gradient.
 */
using UnityEngine;

public class exSpriteFontColorTween : ColorTweenBase
{
	[SerializeField] exSpriteFont spriteFont;
	protected override GameObject targetObject
	{
		get { return spriteFont.gameObject; }
	}

	#region implemented abstract members of ColorTweenBase

	protected override Color GetDefaultColor ()
	{
		return spriteFont.topColor;
	}

	protected override void OnColorUpdated (Color color)
	{
		spriteFont.topColor = color;
		spriteFont.botColor = color;
		spriteFont.Commit ();
	}

	#endregion

}
