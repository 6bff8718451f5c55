/*
 * Plays the gacha screen's opening sequence when the items model marks a first viewing, and
 * otherwise goes straight to the callback. The coroutine hides the UI and show cases, plays the
 * display car's appear and move animations with timed sound effects, and restores the UI. It then
 * opens the slime and every show case. onFinished fires when the first show case finishes opening,
 * so the caller can continue while the car and slime animations are still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaInitialEventPlayer : MonoBehaviour
{
	public void StartInitialEvent (Menu_Gacha menu_gacha, GachaItemsModel gachaItemsModel, Action onFinished)
	{
		// When firstWatching is false, the callback runs synchronously before StartInitialEvent
		// returns.
		if (!gachaItemsModel.firstWatching) {
			SkipInitialEvent (menu_gacha);

			if (onFinished != null) {
				onFinished ();
			}

			return;
		}

		StartCoroutine (InitialEventCoroutine (menu_gacha, onFinished));
	}

	void SkipInitialEvent (Menu_Gacha menu_gacha)
	{
	}

	IEnumerator InitialEventCoroutine (Menu_Gacha menu_gacha, Action onFinished)
	{
		// BGM再生
		Singleton<Sounds>.I.PlayBGM (BGMClips.BGM_GachaOp_DL);

		// BGMが終わる2秒前に次のBGMをフェードイン
		Invoke ("FadeInMenuBGM", Singleton<Sounds>.I.GetCurrentBgmLength () - 2f);

		menu_gacha.HideUI ();
		menu_gacha.ForAllGachaShowCases (showCase => {
			showCase.HideWithoutCar ();
		});
		menu_gacha.SetDisplayCarInitialTransform ();

		var gacha_controller = Singleton<GUIBgManager>.I.GetGachaController ();

		var cameraObj = gacha_controller.GetChildCamera ();

		// Appear runs in parallel, and only the camera movement is awaited before the camera is
		// reparented to the gacha controller.
		StartCoroutine (menu_gacha.GachaDisplayCar.Appear ());
		yield return StartCoroutine (menu_gacha.GachaDisplayCar.AppearCamera (cameraObj));

		gacha_controller.SetCameraChild (cameraObj);

		menu_gacha.SetDisplayCarUITransform ();
		menu_gacha.EnableGachaDisplayCar (true);

		// Invoke schedules by method name, so PlayBreakSE, PlayOpenSE and FadeInMenuBGM must keep
		// these exact names. The break sound fires 0.75 s after the move starts, whatever
		// MoveStart's length.
		Invoke ("PlayBreakSE", 0.75f);
		yield return StartCoroutine (menu_gacha.GachaDisplayCar.MoveStart ());

		Invoke ("PlayOpenSE", 0.2f);

		menu_gacha.Background.GetComponent<ToggleColorTweener> ().PlayTween ("Show", null);
		menu_gacha.ShowUI ();

		menu_gacha.EnableGachaSlime (true);
		menu_gacha.GachaSlimeHige.Wait ();
		menu_gacha.GachaSlimeHige.SetPopupTweenCenter (menu_gacha.ShowCaseCenterPosition);
		menu_gacha.GachaSlimeHige.StartOpen (() => {}, true);
		menu_gacha.SetupGachaShowCases ();

		// onFinished is passed to every show case but runs once, for the first show case that
		// finishes opening.
		menu_gacha.ForAllGachaShowCases (showCase => {
			showCase.StartOpen (() => {
				if (onFinished != null) {
					onFinished ();
					onFinished = null;
				}
			}, true);
		});

		// The car opening and the slime run-in are awaited after the show cases begin opening, so
		// onFinished may already have run.
		yield return StartCoroutine (menu_gacha.GachaDisplayCar.Open ());
		yield return StartCoroutine (menu_gacha.GachaSlimeHige.RunIn ());

		menu_gacha.GachaSlimeHige.Idle ();
	}

	void FadeInMenuBGM ()
	{
		Singleton<Sounds>.I.StopBGM ();
		Singleton<Sounds>.I.FadeInBGM (BGMClips.BGM_Menu_DL, 1.0f);
	}

	private void PlayBreakSE ()
	{
		Singleton<Sounds>.I.PlayUISE (Singleton<Sounds>.I.UISE.GachaCarBreak);
	}

	private void PlayOpenSE ()
	{
		Singleton<Sounds>.I.PlayUISE (Singleton<Sounds>.I.UISE.GachaCarOpen);
	}
}
