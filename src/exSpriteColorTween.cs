/*
 * Adapts ColorTweenBase to an exSprite: its color is the default, and each tweened color is
 * written back and committed.
 */
using UnityEngine;

public class exSpriteColorTween : ColorTweenBase
{
	[SerializeField] exSprite sprite;
	protected override GameObject targetObject
	{
		get { return sprite.gameObject; }
	}

	#region implemented abstract members of ColorTweenBase

	protected override Color GetDefaultColor ()
	{
		return sprite.color;
	}

	protected override void OnColorUpdated (Color color)
	{
		sprite.color = color;
		sprite.Commit ();
	}

	#endregion

}
