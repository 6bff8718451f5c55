/*
 * Swings the object with two damped oscillators, both started in Awake: one drives its local Z
 * rotation and the other its local Y position. Shake raises each oscillator's speed to at least
 * its punch value times power. It keeps the current direction of motion, so a swing that is
 * already faster is left unchanged.
 */
using UnityEngine;

/// <summary>
/// ふりかけ容器の振動装置に設定するコンポーネント
/// </summary>
public class GouseiItemShakeBottleSwinger : MonoBehaviour
{
	/// <summary>
	/// 回転の振動パラメータ
	/// </summary>
  [SerializeField] 
	private HarmonicOscillationTween rotationOscillator;

	/// <summary>
	/// 位置の振動パラメータ
	/// </summary>
  [SerializeField] 
	private HarmonicOscillationTween positionOscillator;

	/// <summary>
	/// 当たり判定のあるオブジェクト
	/// </summary>
	[SerializeField] 
	private Transform colliderTransform;

	/// <summary>
	/// 上部のゆらゆら
	/// </summary>
	[SerializeField] 
	private GouseiItemShakeBottleBottom top;

	/// <summary>
	/// 底部のゆらゆら
	/// </summary>
	[SerializeField] 
	private GouseiItemShakeBottleBottom bottom;

	/// <summary>
	/// 回転の速度の上乗せ値
	/// </summary>
  [SerializeField] 
	private float punchRotationVelocity = 1000.0f;

	/// <summary>
	/// 位置の速度の上乗せ値
	/// </summary>
  [SerializeField] 
	private float punchPositionVelocity = 1000.0f;

  #region MonoBehaviour
  void Awake()
  {
    this.rotationOscillator.ValueUpdated += this.OnRotationUpadated;
    this.rotationOscillator.Play();

    this.positionOscillator.ValueUpdated += this.OnPositionUpadated;
    this.positionOscillator.Play();
  }
  #endregion

  #region public
  public void Shake(float power)
  {
    // VelocitySign reports zero as positive, so a resting oscillator is pushed in the positive
    // direction. With a current velocity of -300 and 1000 * 0.5 = 500, the least value is -500;
    // LiftUpVelocity replaces the velocity because 300 < 500, giving -500.
    if (this.rotationOscillator.VelocitySign() >= 0)
      this.rotationOscillator.LiftUpVelocity(this.punchRotationVelocity*power);
    else
      this.rotationOscillator.LiftUpVelocity(-this.punchRotationVelocity*power);

    if (this.positionOscillator.VelocitySign() >= 0)
      this.positionOscillator.LiftUpVelocity(this.punchPositionVelocity*power);
    else
      this.positionOscillator.LiftUpVelocity(-this.punchPositionVelocity*power);
  }
  #endregion

  #region private
  private void OnRotationUpadated(float value)
  {
    // Only the Z angle is written, so any X or Y rotation is overwritten on every update.
    this.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, value));
  }

  /// <summary>
  /// オブジェクトの振れる位置を更新する
  /// </summary>
  private void OnPositionUpadated(float value)
  {
    // X and Z are forced to zero, so only the vertical offset from the parent moves.
    this.transform.localPosition = new Vector3(0.0f, value, 0.0f);
  }
  #endregion
}
