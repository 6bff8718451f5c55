using UnityEngine;

/// <summary>
/// ステータスアイコン　タイプごとに増減属性が表現するもの.
/// </summary>
public class UIStatusIcon : ToggleImage {
	/// <summary>
	/// ステータスを元にしてアイコン設定.
	/// </summary>
	/// <param name="iconIndex">Icon index.</param>
	public void SetStatusIconIndex(StatusIconIndex iconIndex)
	{
		// NONE leaves the currently shown icon unchanged instead of clearing it.
		if( iconIndex == StatusIconIndex.NONE ) {
			return;
		}

		// The enum value is the image index, so StatusIconIndex order must match the image list.
		SetIndex(( int )iconIndex );
	}
}
