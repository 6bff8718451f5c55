/*
 * Sets the scroll view's line count per orientation and repositions its items. UNKNOWN changes
 * nothing.
 */
using UnityEngine;

public class ScrollViewLinesOrientationHandler : OrientationHandler {

	[SerializeField]
	private EX2D_ScrollView scrollView;
	public int portraitLines = 4;
	public int landscapeLines = 6;

	protected override void OnChangedOrientation( OrientationManager.Orientation orientation )
	{
		switch( orientation )
		{
		case OrientationManager.Orientation.PORTRAIT:
			scrollView.Helper.SetLineNum( portraitLines );
			// RepositionItems follows SetLineNum so that the layout uses the new count.
			scrollView.Helper.RepositionItems( null );
			break;
		case OrientationManager.Orientation.LANDSCAPE:
			scrollView.Helper.SetLineNum( landscapeLines );	
			scrollView.Helper.RepositionItems( null );
			break;
		}
	}
}
