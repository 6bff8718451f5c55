/*
 * Punches the object's position using the base class settings. Only position is restored to its
 * stored default on reset.
 */
using UnityEngine;

public class PunchPositionTween : PunchTweenWrapperBase
{
	protected override void InitImpl()
	{
		resetPosition = true;
		resetScale = false;
		resetRotation = false;
	}
	
	protected override void PlayImpl()
	{
		iTween.PunchPosition(gameObject, ResultHash);
	}
}
