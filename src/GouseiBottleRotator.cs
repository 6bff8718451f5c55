/*
 * Turns this object about its local z axis toward a target rotation, eased each frame with Slerp.
 * While rotation is on, a touch move of at least threshold sets the target angle from the drag
 * direction since the previous touch point. Release freezes the target at the current rotation,
 * and Init restores the rotation captured in Start.
 */
using UnityEngine;

/// <summary>
/// 合成ビンを回転させる。
/// </summary>
public class GouseiBottleRotator : MonoBehaviour
{
  Vector3 previousTouchPosition = Vector3.zero;
  /// <summary>
  /// This field is separate from the component's own enabled flag, so Update keeps easing even
  /// while touch rotation is off.
  /// </summary>
  bool enabled = false;
  Quaternion initialRotation;

  [SerializeField] float minAngle = -90.0f;
  [SerializeField] float maxAngle = 90.0f;
  [SerializeField] float threshold = 10.0f;
  [SerializeField] float lerpPower = 1.0f;

	Quaternion targetRotation = Quaternion.identity;

  void Start()
  {
    initialRotation = this.transform.localRotation;
  }

  void Update()
  {
    var slerped = Quaternion.Slerp(this.transform.localRotation, targetRotation, Time.deltaTime * lerpPower);

    // A NaN result from Slerp resets the target to identity and skips this frame's rotation.
    if (float.IsNaN(slerped.x))
    {
      targetRotation = new Quaternion(0,0,0, 1);
    }
    else
    {
      this.transform.localRotation = slerped;
    }
  }

  /// <summary>
  /// シーンを開始される際に呼ぶこと。
  /// </summary>
  public void Init()
  {
    // Relies on Start having run, because initialRotation is captured there.
    targetRotation = initialRotation;
    this.transform.localRotation = targetRotation;
  }

  /// <summary>
  /// 回転できる状態かを設定する。
  /// </summary>
  /// <param name="enabled"></param>
  public void SetEnabale(bool enabled)
  {
    this.enabled = enabled;
  }

  /// <summary>
  /// タッチが始まった時。
  /// </summary>
  /// <param name="inputPosition">画面上のタッチ位置</param>
  public void OnTouchBegan(Vector3 inputPosition)
  {
    previousTouchPosition = inputPosition;
  }

  /// <summary>
  /// タッチが移動した時。
  /// </summary>
  /// <param name="inputPosition">画面上のタッチ位置</param>
  /// <param name="deltaPosition">画面上のタッチ位置の移動量</param>
  public void OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
  {
    if (enabled)
    {
      // 指定スレッショルド以上のスワイプでない場合は返す。
      if (deltaPosition.magnitude >= threshold)
      {
          SetRotation(inputPosition);
      }
    }

    // The previous point updates even when the move is ignored, so the next direction is measured
    // from the latest point.
    previousTouchPosition = inputPosition;
  }

  /// <summary>
  /// タッチが終了した時。
  /// </summary>
  /// <param name="inputPosition">画面上のタッチ位置</param>
  public void OnTouchReleased(Vector3 inputPosition)
  {
		targetRotation = this.transform.localRotation;
  }

  void SetRotation(Vector3 inputPosition)
  {
    var ddir = inputPosition - previousTouchPosition;

    // Angle gives 0 to 180 from straight up, and rightward drags are negated: a drag straight
    // right gives -90, straight left gives +90.
    var angle = Vector3.Angle(Vector3.up, ddir);

    if (ddir.x >= 0.0f)
    {
      angle *= -1.0f;
    }

    // With the defaults, a drag down and to the right gives -135, which becomes -315, the same as
    // 45; a drag straight down gives 180, which becomes 0.
    if (angle < minAngle || angle > maxAngle)
    {
      angle -= 180.0f;
    }

		targetRotation = Quaternion.Euler (new Vector3 (0, 0, angle));
  }
}
