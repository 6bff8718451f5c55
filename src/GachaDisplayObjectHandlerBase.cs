/*
 * Turns this object on and shows its display objects, either with each object's appear tween or
 * all at once. In the animated path every object is given the popup tween centre, so
 * SetPopupTweenCenter must be called before StartOpen. onFinished runs after the longest object
 * Duration; for example, durations of 0.3 and 0.5 wait 0.5 seconds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class GachaDisplayObjectHandlerBase : MonoBehaviour
{
	[SerializeField]
	protected List<GachaShowCaseDisplayObject> displayObjects;
	
	private Transform popupTweenCenterPosition;
	
	public void StartOpen(Action onFinished, bool withAnimation = true)
	{
		gameObject.SetActive(true);

		if (withAnimation) {
			// A coroutine cannot start if a parent is inactive; then nothing is animated and
			// onFinished is never called.
			if (gameObject.activeInHierarchy) {
				StartCoroutine(OpeningAnimation(onFinished));
			}
		} else {
			foreach(var obj in displayObjects) {
				obj.Appear(false);
			}
			if (onFinished != null) {
				onFinished();
			}
		}
	}

	private IEnumerator OpeningAnimation(Action onFinished)
	{
		var totalDuration = 0f;

		foreach(var obj in displayObjects)
		{
			obj.tweenCenterPosition = popupTweenCenterPosition;

			obj.Appear(true);
			
			if (obj.Duration > totalDuration)
			{
				totalDuration = obj.Duration;
			}
		}
		
		yield return new WaitForSeconds(totalDuration);
		
		if (onFinished != null)
		{
			onFinished();
		}
	}

	public void SetPopupTweenCenter(Transform center)
	{
		popupTweenCenterPosition = center;
	}
}
