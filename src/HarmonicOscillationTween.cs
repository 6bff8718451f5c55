/*
 * Simulates a damped spring each frame while playing. Velocity is pulled toward center in
 * proportion to the displacement, reduced by drag, then integrated into the value. The value is
 * clamped to center ± maxAmplitude and reported through ValueUpdated. The spring constant is
 * (2π/period)², recomputed with a random jitter whenever period changes. Callers steer the motion
 * by setting the value, which zeroes velocity, or by overwriting, adding to or raising the
 * velocity.
 */
using System;
using UnityEngine;

/// <summary>
/// 減衰振動する値を出力するコンポーネント
/// </summary>
public class HarmonicOscillationTween : MonoBehaviour
{
	/// <summary>
	/// [s]
	/// ゼロ交差周期
	/// </summary>
  public float period = 1.0f;

	/// <summary>
	/// 振動の中心
	/// </summary>
	public float center;

	/// <summary>
	/// 最大の振幅
	/// </summary>
	public float maxAmplitude = 1.0f;

	/// <summary>
	/// 空気抵抗
	/// </summary>
	public float drag;

	/// <summary>
	/// 周期のランダム幅
	/// </summary>
  public float periodRandomRange;

  /// <summary>
  /// Starting at -1 forces the coefficient to be computed on the first playing frame.
  /// </summary>
  float previousPeriod = -1;
  float currentValue;
  float currentVelocity;
  bool isPlaying;
  public event Action<float> ValueUpdated;
  float coefficient;

  #region public
  /// <summary>
  /// 現在の値を取得する
  /// </summary>
  public float GetValue()
  {
    return currentValue;
  }

  /// <summary>
  /// ねじ込み値を与える
  /// </summary>
  public void SetValue(float value)
  {
    this.currentVelocity = 0;
    this.currentValue = value;

    // Reports only while playing, so a value set before Play reaches no listener until the next
    // Update after Play.
    if (this.ValueUpdated != null && isPlaying)
      this.ValueUpdated(currentValue);
  }

  /// <summary>
  /// 現在の速度を取得する
  /// </summary>
  public float GetVelocity()
  {
    return currentVelocity;
  }

  /// <summary>
  /// 自分の速度を上書きする
  /// </summary>
  public void SetVelocity(float velocity)
  {
    this.currentVelocity = velocity;
  }

  /// <summary>
  /// 速度に値を加算する
  /// </summary>
  public void AddVelocity(float delta)
  {
    this.currentVelocity += delta;
  }

  /// <summary>
  /// 最低保証する値を与える
  /// </summary>
  public void LiftUpVelocity(float least)
  {
    // Keeps the current velocity if its magnitude is at least that of least; otherwise it replaces
    // it, sign included. For example, current -2 with least 5 becomes 5.
    var diff = Mathf.Abs(currentVelocity) - Mathf.Abs(least);
    currentVelocity = diff < 0f ? least : currentVelocity;
  }

  /// <summary>
	///  速度の符号を返す
	/// </summary>
  public int VelocitySign()
  {
		return currentVelocity >= 0.0f ? 1 : -1;
  }
  #endregion

  #region MonoBehaviour
  void Update()
  {
    if (!this.isPlaying)
      return;

    if (this.period != this.previousPeriod)
    {
      // The jittered period is stored back into both period and previousPeriod, so the jitter is
      // applied once per change rather than every frame.
      this.period += UnityEngine.Random.Range(-this.periodRandomRange, this.periodRandomRange);
      // Example: period 1 gives (2π)², about 39.5.
      this.coefficient = Mathf.Pow(Mathf.PI * 2.0f / this.period, 2.0f);

      this.previousPeriod = this.period;
    }

    this.currentVelocity += (-1.0f) * this.coefficient * Time.deltaTime * (this.currentValue - this.center);
    // Drag is clamped to 0..1 and applied once per frame; 0.1 removes 10% of the velocity each
    // frame.
    this.currentVelocity *= 1.0f - Mathf.Clamp01(this.drag);
    this.currentValue += this.currentVelocity * Time.deltaTime;
    // Clamping limits the value but leaves the velocity as it is.
    this.currentValue = Mathf.Clamp(this.currentValue, -this.maxAmplitude + this.center, this.maxAmplitude + this.center);

    if (this.ValueUpdated != null)
      this.ValueUpdated(this.currentValue);
  }

  /// <summary>
  /// 再生する
  /// </summary>
  public void Play()
  {
    this.isPlaying = true;
  }

  /// <summary>
  /// 一時停止する
  /// </summary>
  public void Pause()
  {
    this.isPlaying = false;
  }
  #endregion
}
