/*
 * Passes a serialized portrait or landscape size set to the GachaShowCase on the same object
 * whenever the orientation changes. The show case is looked up in Initialize, and without one
 * every change does nothing.
 */
using System;
using UnityEngine;

/// <summary>
/// ガチャ結果ビュー上の表示サイズを、OrientationManagerのハンドラに従って変更します
/// </summary>
public class GachaShowCaseSizeOrientationHandler : OrientationHandler
{
	
	/// <see cref="GachaShowCase.SetSize"/>に渡すためのサイズ設定
	[Serializable]
	public class GachaShowCaseSize
	{
		public int width;	 //	全体の表示幅
		public int height;	 //	全体の表示高さ
		public int openWidth;	 //	箱を開けた時の表示幅
		public int openHeight;	 //	箱を開けた時の表示高さ
	}
	private GachaShowCase	m_GachaShowCase;	  //	表示サイズを変更するガチャ結果ビューのスクリプト
	[SerializeField]
	private GachaShowCaseSize	portraitSize;	  //	縦の時の表示サイズ
	[SerializeField]
	private GachaShowCaseSize	landscapeSize;	  //	横の時の表示サイズ

	/// <summary>
	/// Called from the base Awake before any orientation is applied, so the lookup is ready for the
	/// first change.
	/// </summary>
	protected override void Initialize() {
		m_GachaShowCase = GetComponent<GachaShowCase>();
	}
	
	protected override void OnChangedOrientation( OrientationManager.Orientation o ) {
		// Orientations other than PORTRAIT and LANDSCAPE fall through the switch and keep the
		// current size.
		if(m_GachaShowCase == null){ return; }
		switch(o)
		{
		case OrientationManager.Orientation.PORTRAIT:	 //	縦
			m_GachaShowCase.SetSize( portraitSize.width, portraitSize.height, portraitSize.openWidth, portraitSize.openHeight);
			break;
		case OrientationManager.Orientation.LANDSCAPE:	 //	横
			m_GachaShowCase.SetSize( landscapeSize.width, landscapeSize.height, landscapeSize.openWidth, landscapeSize.openHeight);
			break;
		}
	}
}
