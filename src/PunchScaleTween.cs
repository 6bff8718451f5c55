/*
 * Punches the object's scale using the base class settings. Only scale is restored to its stored
 * default on reset.
 */
using UnityEngine;

public class PunchScaleTween : PunchTweenWrapperBase
{	
	protected override void InitImpl()
	{
		resetPosition = false;
		resetScale = true;
		resetRotation = false;
	}

	protected override void PlayImpl()
	{
		iTween.PunchScale(gameObject, ResultHash);
	}
}
