/*
 * Eases the camera each frame toward a goal position and records its velocity. While dragging is
 * on, a touch move larger than threshold sets a goal that uses the camera's field of view and its
 * distance to the target. Releasing the touch sets the goal to this object's position.
 * ResetPosition makes the camera's current position the goal, so it stops moving.
 */
using UnityEngine;

/// <summary>
/// 合成ビンの真上にカメラを移動させる。
/// </summary>
public class GouseiBottleCameraDolly : MonoBehaviour
{
  public Transform target;
  public Vector3 velocity;

  [SerializeField] float threshold = 0.0f;
  [SerializeField] float lerpPower = 1.0f;

  Vector3 positionToMove = Vector3.zero;

  /// <summary>
  /// This field is separate from the component's own enabled flag, so Update keeps easing the
  /// camera even while dragging is off.
  /// </summary>
  bool enabled = false;

  void Start()
  {
    ResetPosition();
  }

  void Update()
  { 
    Vector3 prevPosition = camera.transform.position;

    // The factor is deltaTime times lerpPower; with lerpPower 1 at 60 fps the camera covers about
    // 1/60 of the remaining gap each frame.
    camera.transform.position = Vector3.Lerp(camera.transform.position, positionToMove, Time.deltaTime * lerpPower);

    // Velocity is in units per second, taken from this frame's move.
    velocity = (camera.transform.position - prevPosition) / Time.deltaTime;
  }

  /// <summary>
  /// シーンを開始される際に呼ぶこと。
  /// </summary>
  public void Init()
  {
    ResetPosition();

    enabled = false;
  }

  public void SetEnabale(bool enabled)
  {
    this.enabled = enabled;
  }

  /// <summary>
  /// 位置をリセットする。
  /// 戻る時に下に戻したい時などに使用する。(下に戻すアニメーションは別途、制御すること。)
  /// </summary>
  public void ResetPosition()
  {
    positionToMove = camera.transform.position;
  }

  /// <summary>
  /// タッチが始まった時。
  /// </summary>
  /// <param name="inputPosition">画面上のタッチ位置</param>
  public void OnTouchBegan(Vector3 inputPosition)
  {
  }

  /// <summary>
  /// タッチが移動した時。
  /// </summary>
  /// <param name="inputPosition">画面上のタッチ位置</param>
  /// <param name="deltaPosition">画面上のタッチ位置の移動量</param>
  public void OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
  {
    if (!enabled)
    {
      return;
    }
    // 指定スレッショルド以上のスワイプでない場合は返す。
    if (deltaPosition.magnitude < threshold)
    {
      return;
    }

    SetTargetPositionInScreen(inputPosition);
  }

  /// <summary>
  /// タッチが終了した時。
  /// </summary>
  /// <param name="inputPosition">画面上のタッチ位置</param>
  public void OnTouchReleased(Vector3 inputPosition)
  {
    // Release aims at this component's transform position, not at the camera's own position.
    positionToMove = this.transform.position;
  }

  void SetTargetPositionInScreen(Vector3 position)
  {
    float distance;
    Vector3 touchPosition, targetPosition;

    {
      var targetPos = target.position;
      distance = targetPos.z - camera.transform.position.z;
    }

    // If the target lies behind the camera along z, the touch is ignored.
    if (distance < 0.0f)
    {
      return;
    }

    // Maps the touch to -0.5 to 0.5 of the screen on each axis; a touch at the center gives a goal
    // at the target's x and y.
    touchPosition = new Vector3(
      position.x / Screen.width - 0.5f,
      position.y / Screen.height - 0.5f,
      0.0f);

    {
      var targetPos = target.position;
      // The horizontal angle uses fieldOfView times aspect. For example, a touch at the right edge
      // with fov 60 and aspect 1.5 gives 45 degrees, an offset equal to distance, subtracted from
      // the target's x.
      targetPosition = new Vector3(
        targetPos.x - distance * Mathf.Tan(touchPosition.x * camera.fieldOfView * camera.aspect * Mathf.Deg2Rad),
        target.position.y - distance * Mathf.Tan(touchPosition.y * camera.fieldOfView * Mathf.Deg2Rad),
        camera.transform.position.z);
    }

    positionToMove = targetPosition;
  }
}
