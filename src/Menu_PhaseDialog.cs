/*
 * Shows a quest title and a row of phase icons spread evenly across a 336-unit line, marking
 * cleared, just-cleared and current phases. Callers set and remove the callback of a screen-wide
 * tap area. Opening this dialog also closes Menu_InfoDialog when that menu isn't already closed.
 */
using UnityEngine;
using System.Collections.Generic;

public class Menu_PhaseDialog : EX2D_GUIController
{
	[SerializeField] EX2D_Button screentTapErea;
	[SerializeField] TextMesh questTitle;
	[SerializeField] GameObject phaeIconLine;

	System.Action onScreenTappedDelegate;

	[SerializeField] List<PhaseIconController> phaseIcons = new List<PhaseIconController>();
	private float indicatorWidth = 336f;

	public override void Open (string animationName = "None")
	{
		base.Open (animationName);
		var viewController = GUIManager.GetMenu<Menu_InfoDialog> ();
		if (viewController != null && viewController.CurrentState != EX2D_GUIController.State.Closed) {
			viewController.CloseTrasition ();
		}
	}

	public void SetPhaseIndicator(int currentPhase, BattleData battleData)
	{
		// This is the index of the last phase: 4 phases give 3 and a step of 336/3 = 112, which
		// places the icons at x = -168, -56, 56 and 168.
		int maxPhaseCount = battleData.Phases.Count - 1;

		TextWordWrapper questNameWrapper = questTitle.GetComponent<TextWordWrapper> ();
		questTitle.text = questNameWrapper.WrapText (GameString.DecodeString (battleData.QuestName));

		float width = indicatorWidth;
		var step = width / maxPhaseCount;
		phaeIconLine.SetActive (true);

		//ランダムバトルの場合はフェイズ表示しない
		if (maxPhaseCount == 0) {
			width = 0;
			step = 0;
			phaeIconLine.SetActive (false);
		}

		int i = 0;
		foreach(var icon in phaseIcons){
			// Once i passes the last index it stops growing, so every remaining icon is hidden as
			// well.
			if (i > maxPhaseCount) {
				icon.gameObject.SetActive(false);
				continue;
			}
			icon.gameObject.SetActive (true);
			icon.transform.localPosition = new Vector3(-1 * width / 2 + i * step, 0, -1);
			// With currentPhase 2, icon 0 plays CLEAR, icon 1 shows the cleared effect, and icon 2
			// plays its own type plus the current effect.
			if (i == currentPhase-1) {
				//１フェイズ終了時は、クリア表示
				icon.ShowClearedEffect();
			} else if (i < currentPhase) {
				icon.Play(PhaseIconController.PHASE_TYPE.CLEAR);
			} else {
				icon.Play(battleData.Phases[i].PhaseType);
			}
			if (i == currentPhase) {
				icon.ShowCurrentEffect();
			} 
			i++;
		}
	}

	public override void OnButtonPressed(EX2D_Button iButton)
	{
		string name = iButton.name;
		switch (name) {        
		case "ScreenTapErea":
			if (onScreenTappedDelegate != null) {
				onScreenTappedDelegate();
			}
			break;
		default:
			break;
		}
	}

	public void SetScreenTappedDelegate(System.Action onScreenTapped)
	{
		screentTapErea.gameObject.SetActive(true);
		onScreenTappedDelegate = onScreenTapped;
	}

	public void RemoveScreenTappedDelegate()
	{
		screentTapErea.gameObject.SetActive(false);
		onScreenTappedDelegate = null;
	}
}
