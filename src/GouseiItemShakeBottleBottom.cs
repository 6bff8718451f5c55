/*
 * Drives this object's local Y position from a damped oscillator that starts at the current
 * height. Punch kicks it with a fixed velocity, negated when inverse is set, but is ignored while
 * the oscillator still moves faster than threshold.
 */
using UnityEngine;

/// <summary>
/// ふりかけ容器の振動装置に設定するコンポーネント
/// </summary>
public class GouseiItemShakeBottleBottom : MonoBehaviour
{
  [SerializeField] 
	private HarmonicOscillationTween oscillator;

	[SerializeField] 
	private float velocity;

	/// <summary>
	/// 方向
	/// </summary>
  [SerializeField]
  private bool inverse;

  [SerializeField]
  private float threshold = 1.0f;

  #region MonoBehaviour
  void Awake()
  {
    this.oscillator.ValueUpdated += this.OnRotationUpadated;
    this.oscillator.center = this.transform.localPosition.y;
    this.oscillator.SetValue(this.oscillator.center);
    this.oscillator.Play();
  }
  #endregion

  #region public
  public void Punch()
  {
    if (Mathf.Abs(this.oscillator.GetVelocity()) > this.threshold)
      return;

    this.oscillator.SetVelocity(this.inverse
      ? -velocity
      : velocity);
  }
  #endregion

  #region private
  private void OnRotationUpadated(float value)
  {
    // X and Z are reset to zero each update, which pins the object to its parent's vertical axis.
    this.transform.localPosition = new Vector3(0.0f, value, 0.0f);
  }
  #endregion
}
