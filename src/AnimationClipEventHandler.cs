/*
 * Adds an event at the very end of the Animation's clip that calls OnAnimationFinished, which
 * raises AnimationFinished with that Animation. RequireReceiver makes Unity log an error if
 * nothing handles the message.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class AnimationClipEventHandler : MonoBehaviour
{
	public event Action<Animation> AnimationFinished;
	public static string ON_ANIMATION_FINISHED = "OnAnimationFinished";

	private void Start()
	{
		// If the clip already carries this event, it is not added again, so a repeated Start on
		// the same clip causes no double firing.
		foreach (var existing in animation.clip.events)
			if (existing.functionName == ON_ANIMATION_FINISHED)
				return;
		var m_event = new AnimationEvent();
		m_event.time = animation.clip.length;
		m_event.functionName = ON_ANIMATION_FINISHED;
		m_event.messageOptions = SendMessageOptions.RequireReceiver;
		animation.clip.AddEvent(m_event);
	}

	private void OnAnimationFinished()
	{
		if (AnimationFinished != null)
			AnimationFinished(animation);
	}
}
