/*
 * Adapts ColorTweenBase to an exSpriteBorder: the border's color is the default, and each tweened
 * color is written back and committed.
 */
using UnityEngine;

public class exSpriteBorderColorTween : ColorTweenBase
{
	[SerializeField] exSpriteBorder border;
	protected override GameObject targetObject
	{
		get { return border.gameObject; }
	}

	#region implemented abstract members of ColorTweenBase

	protected override Color GetDefaultColor ()
	{
		return border.color;
	}

	protected override void OnColorUpdated (Color color)
	{
		border.color = color;
		border.Commit ();
	}

	#endregion

}
