/*
 * Plays the bottle animation in two chained steps: the bottle's Appear tween, then the cap's
 * Appear tween. AppearingAnimationFinished is raised as the cap tween starts, and
 * AnimationFinished when it completes. Init resets both tweens.
 */
using System;
using UnityEngine;

/// <summary>
/// 合成ビンのアニメーションを制御する。
/// </summary>
public class GouseiBottleAnimationPlayer : MonoBehaviour
{
  // エディタからの登録用

  [SerializeField] private ToggleTransformTweener bottleAppearingAnimationTween;
  [SerializeField] private ToggleTransformTweener bottleCapAnimationTween;

  public event Action AppearingAnimationFinished;
  public event Action AnimationFinished;

  /// <summary>
  /// アニメーションを初期化する。
  /// </summary>
  public void Init()
  {
    bottleAppearingAnimationTween.Init();
    bottleCapAnimationTween.Init();
  }

  /// <summary>
  /// アニメーションを始める。
  /// </summary>
  public void Play()
  {
    bottleAppearingAnimationTween.PlayTween("Appear", OnAppearingAnimationFinished);
  }

  void OnAppearingAnimationFinished(GameObject obj)
  {
    // The cap tween starts before the event is raised, so handlers already see it running.
    bottleCapAnimationTween.PlayTween("Appear", OnCapAnimationFinished);

    if (AppearingAnimationFinished != null)
    {
      AppearingAnimationFinished();
    }
  }

  void OnCapAnimationFinished(GameObject obj)
  {
    if (AnimationFinished != null)
    {
      AnimationFinished();
    }
  }

}
