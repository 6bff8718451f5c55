/*
 * Forwards each orientation change, in play mode only, as a SendMessage to methodName on this
 * object, and requires a receiver.
 */
using UnityEngine;

public class OrientationHandleMessage : OrientationHandler {

	[SerializeField]
    private string methodName;

	protected override void OnChangedOrientation( OrientationManager.Orientation o ) {
        if (Application.isPlaying) {
            gameObject.SendMessage(methodName, o, SendMessageOptions.RequireReceiver);
        }     
	}

}
