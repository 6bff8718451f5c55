// The start: the player's hand. A question the game asks in its common dialog is answered a second
// after it opens with the device's back key (a dialog's "no", or "ok" where it has one button). On a
// new device the player presses the title's start once it shows.
using System;
using UnityEngine;

static class PlayerHand
{
	static float shown = -1;
	static bool started;

	/// Sets this frame's input.
	public static void Step()
	{
		Input.KeysDown.Clear();
		var title = GameServerStart.NewDevice && !started && Application.loadedLevelName == "UIScene" && GUIManager.I != null ? GUIManager.GetMenu<Menu_Opening>(false) : null;
		EX2D_Button start = title != null ? Array.Find(title.GetComponentsInChildren<EX2D_Button>(), b => b.name == "ButtonStart") : null;
		if (start != null && start.CallBackClass == title.gameObject && title.CurrentState == EX2D_GUIController.State.Opened && title.ControllerEnabled)
		{
			Console.WriteLine("[host] the player presses Start on the title");
			started = true;
			start.OnButtonPressedCallBack(); // as its touch's end does
		}
		Dialog dialog = Dialog.sInstance;
		if (dialog == null || !dialog.gameObject.activeInHierarchy || dialog.GetState() != EX2D_GUIController.State.Opened) { shown = -1; return; }
		if (shown < 0) shown = Time.time;
		if (Time.time - shown < 1) return;
		Console.WriteLine("[host] the player presses back on the dialog \"" + dialog.transform.Find("Description").GetComponent<TextMesh>().text + "\"");
		Input.KeysDown.Add(KeyCode.Escape);
		shown = float.MaxValue;
	}
}
