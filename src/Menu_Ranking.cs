/*
 * Drives a ranking screen that plays a transition animation on open and close and keeps a vertical
 * slider in step with its scroll view every frame. It also switches the daily and weekly buttons
 * between their on and off looks. Closing destroys every element held in the scroll list and
 * rewinds the scroll. ClearRankingView instead keeps those elements but wipes their contents and
 * frame highlight, then puts both scroll and slider back at the start.
 */
using UnityEngine;
using System.Collections.Generic;

public class Menu_Ranking : EX2D_GUIController {
	#region extend

	public GameObject ScrollElementPrefab;
	public exSpriteBorder DailyBorder;
	public exSpriteBorder WeeklyBorder;
	public RankingContents MyRank;
	public EX2D_ScrollView scrollView;
	public VerticalSlider Slider;

	/// <summary>
	/// Rows held here are destroyed in UnloadContents and only wiped, not removed, in
	/// ClearRankingView.
	/// </summary>
	private List<GameObject> scrollElemList = new List<GameObject>();

	#endregion

	public override void Open (string animationName)
	{
		base.Open (animationName);
	}

	protected override void PlayOpenAnimation (string animationName)
	{
		base.PlayOpenAnimation (animationName);
		EX2D_GUITransition.ExecAnimation (gameObject, animationName);
	}

	public override void OnOpened ()
	{
		base.OnOpened ();
	}

	protected override void PlayCloseAnimation (string animationName)
	{
		base.PlayCloseAnimation (animationName);
		EX2D_GUITransition.ExecAnimation (gameObject, animationName);
	}

	public override void OnClosed ()
	{
		UnloadContents ();
		base.OnClosed ();
	}

	protected override bool OnTouchBegan (Vector3 inputPoisition)
	{
		return base.OnTouchBegan (inputPoisition);
	}

	protected override bool OnTouchEnded (Vector3 inputPosition)
	{
		return base.OnTouchEnded (inputPosition);
	}

	private void LateUpdate()
	{
		// Runs after every Update this frame, so the slider shows the scroll position after this
		// frame's scrolling.
		Slider.SetSliderPosition (this.scrollView.GetScrollPosition ());
	}

	private void UnloadContents()
	{
		foreach(GameObject item in scrollElemList)
		{
			Destroy(item);
		}

		// Cleared after destroying so the list keeps no references to destroyed objects for the
		// next ClearRankingView pass.
		scrollElemList.Clear ();
		scrollView.ResetScrollPos ();
	}

	#region interface

	private void ChangeButtonActive(bool isDaily)
	{
		// Example: isDaily true gives Daily "button_on" and Weekly "button_off", so exactly one of
		// the two looks active.
		DailyBorder.SetBorder( DailyBorder.guiBorder, DailyBorder.atlas, DailyBorder.atlas.GetIndexByName(!isDaily ? "button_off" : "button_on"));
		WeeklyBorder.SetBorder( WeeklyBorder.guiBorder, WeeklyBorder.atlas, WeeklyBorder.atlas.GetIndexByName(isDaily ? "button_off" : "button_on"));
	}

	public void ClearRankingView()
	{
		MyRank.Clean ();
		if (scrollElemList.Count > 0) {
	     		foreach (GameObject elem in scrollElemList) {
				RankingContents rank = elem.GetComponent<RankingContents> ();
				if (rank != null) {
					rank.Clean ();
					// Passing false drops any highlight, so no row stays marked after a reset.
					rank.ChangeFrameColor (false);
				}
			}
		}
		scrollView.ResetScrollPos ();
		Slider.SetSliderPosition (0.0f);
	 }

	#endregion

	public override void OnButtonPressed(EX2D_Button iButton)
	{
	}

	public override void OnEscape ()
	{
		base.OnEscape ();
	}
}
