/*
 * Drives the header button's tweener: Initialize resets it, Open plays the Opened state and then
 * runs the optional callback, and Close plays the Closed state with no callback.
 */
using UnityEngine;
using System;

public class HeaderButton : MonoBehaviour
{
	/// <summary>
	/// ストーンショップの開閉ボタン
	/// </summary>
	[SerializeField] 
	EX2D_Button m_Button;

	/// <summary>
	/// ボタンのトゥイーン
	/// </summary>
	[SerializeField] 
	ToggleTransformTweener m_ButtonTweener;
    
  #region public
  public void Initialize()
  {
  	this.m_ButtonTweener.Init();
  }

  /// <summary>
  /// 開く
  /// </summary>
  public void Open(Action callback = null)
  {
  	this.m_ButtonTweener.PlayTween("Opened", obj =>
  	{
  		if (callback != null)
  			callback();
  	});
  }

  /// <summary>
  /// 閉じる
  /// </summary>
  public void Close()
  {
  	this.m_ButtonTweener.PlayTween("Closed");
  }
  #endregion
}
