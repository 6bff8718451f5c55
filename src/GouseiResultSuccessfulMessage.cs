/*
 * Plays the success message. Play resets all tweens, the rotation and the particle scale, then
 * fades the color in and runs the stretch-and-rotate Appear tween. When Appear finishes, the
 * particles and bounce start and Disappear is scheduled 1.5 seconds later. Disappear scales the
 * particles and returns the color and transform to their Initial and Disappear states, doing
 * nothing if the particle scaling object is inactive.
 */
using UnityEngine;

/// <summary>
/// 合成成功時のSUCCESSメッセージ
/// </summary>
public class GouseiResultSuccessfulMessage : MonoBehaviour 
{
	/// <summary>
	/// 伸長と回転アニメ
	/// </summary>
	[SerializeField] 
	private ToggleTransformTweener tweenAppear;

	/// <summary>
	/// 透明度アニメ
	/// </summary>
	[SerializeField]
	private ToggleColorTweener tweenAppearColor;

	/// <summary>
	/// 表示終了時に行われる追加アニメ
	/// </summary>
	[SerializeField] 
	private PunchScaleTween tweenBounce;

	/// <summary>
	/// 浮遊アニメーション
	/// </summary>
	[SerializeField] 
	private iTweenEvent tweenFloating;

	/// <summary>
	/// 回転アニメーション
	/// </summary>
	[SerializeField] 
	private iTweenEvent tweenRotation;

	/// <summary>
	/// パーティクルの伸縮アニメーション
	/// </summary>
	[SerializeField] 
	private iTweenEvent tweenParticleScaling;

	/// <summary>
	/// パーティクル
	/// </summary>
	[SerializeField] 
	private ParticleSystem particleMagicPowder;

  #region public
  /// <summary>
  /// 伸長と回転アニメと透明度変化のアニメ
  /// </summary>
  public void Play()
  {
  	this.tweenAppearColor.Init();
  	this.tweenAppear.Init();
  	this.tweenBounce.Init();

  	this.tweenRotation.transform.localRotation = Quaternion.identity;
  	this.tweenParticleScaling.transform.localScale = Vector3.one;

  	this.tweenAppearColor.PlayTween("Appear");
  	this.tweenAppear.PlayTween("Appear", obj => 
  		{
  			this.particleMagicPowder.Play();
  			this.tweenBounce.Play();
  			// Invoke looks the method up by name, so renaming Disappear breaks this call without a
  			// compile error.
  			Invoke("Disappear", 1.5f);
  		});
  }
  #endregion

	/// <summary>
	/// 非表示アニメ
	/// </summary>
	void Disappear()
	{
		if (!this.tweenParticleScaling.gameObject.activeInHierarchy)
			return;

		this.tweenParticleScaling.Play();
		this.tweenAppearColor.PlayTween("Initial");
		this.tweenAppear.PlayTween("Disappear", obj => {});
	}
}
