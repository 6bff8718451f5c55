// The start: the player's hand. A question the game asks in its common dialog is answered a second
// after it opens with the device's back key (a dialog's "no", or "ok" where it has one button).
using System;
using UnityEngine;

static class PlayerHand
{
	static float shown = -1;

	/// Sets this frame's input.
	public static void Step()
	{
		Input.KeysDown.Clear();
		Dialog dialog = Dialog.sInstance;
		if (dialog == null || !dialog.gameObject.activeInHierarchy || dialog.GetState() != EX2D_GUIController.State.Opened) { shown = -1; return; }
		if (shown < 0) shown = Time.time;
		if (Time.time - shown < 1) return;
		Console.WriteLine("[host] the player presses back on the dialog \"" + dialog.transform.Find("Description").GetComponent<TextMesh>().text + "\"");
		Input.KeysDown.Add(KeyCode.Escape);
		shown = float.MaxValue;
	}
}
