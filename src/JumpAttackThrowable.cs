/*
 * Plays a jump attack as a timed sequence. The object bounces its Y scale like a spring, then
 * leaps toward a point JumpHeight above the target while tilting back. After a pause it drops onto
 * the target squashed flat, raises Drop, and returns to its pre-squash scale. Each step starts an
 * iTween tween and waits about as long, so the steps run in order and the throw coroutine ends
 * after the unsquash. With a Frog component, its FlogJumpAfterScale multiplies the spring and jump
 * scales.
 */
using System;
using System.Collections;

using UnityEngine;

public class JumpAttackThrowable : Throwable {
  public float SpringCount = 2.5f;
  public float SpringMinScaleY = 0.5f;
  public float SpringMaxScaleY { get { return 1.0f; } }
  public float SpringCycleTime = 0.5f;

  public float JumpHeight = 3.0f;
  public float JumpTime = 0.5f;
  public float TiltAngle = 15.0f;

  public float DropWaitTime = 0.5f;
  public float DropTime = 0.1f;
  public Vector3 SquashScale = new Vector3(1.5f, 0.25f, 1.5f);

  public float FinishWaitTime = 0.5f;
  public float UnsquashTime = 0.5f;

  /// <summary>
  /// Multiplier for the waits and for the jump, drop and unsquash durations; 1 keeps the configured
  /// times.
  /// </summary>
  public float TimeScale = 1f;

  /// <summary>
  /// Scale factor from an attached Frog, or 1 when there is none.
  /// </summary>
  float JumpScale_US {
    get {
      var frog = this.gameObject.GetComponent<Frog>();
      if (frog == null) {
        return 1f;
      }

      return frog.FlogJumpAfterScale;
    }
  }

  /// <summary>
  /// Total spring duration; with defaults 0.5 × 2.5 = 1.25 seconds.
  /// </summary>
  public float SpringTime { get { return SpringCycleTime * SpringCount; } }

  protected override IEnumerator ThrowAtImpl() {
    TweenSpring(this.gameObject, SpringCount, SpringMinScaleY * JumpScale_US, SpringMaxScaleY * JumpScale_US, SpringTime);

    yield return new WaitForSeconds(SpringTime * TimeScale);

    // Saved so the drop can undo the tilt applied during the jump.
    var rotationBeforeTilt = transform.rotation;

    var targetPos = CurrentTarget + new Vector3(0f, JumpHeight, 0f);
    // The tilt is -TiltAngle about local X, applied on top of the current rotation.
    var targetRot = transform.rotation * Quaternion.Euler(-TiltAngle, 0f, 0f);
    var targetScale = Vector3.one * JumpScale_US;
    TweenTransformTo(this.gameObject, targetPos, targetRot, targetScale, JumpTime * TimeScale, new Hashtable { { "easetype", iTween.EaseType.easeOutQuad } });

    yield return new WaitForSeconds(JumpTime * TimeScale);
    yield return new WaitForSeconds(DropWaitTime * TimeScale);

    // Scale at the top of the jump, restored by the unsquash tween.
    var scaleBeforeSquash = transform.localScale;

    TweenTransformTo(this.gameObject, CurrentTarget, rotationBeforeTilt, SquashScale, DropTime * TimeScale, new Hashtable { { "easetype", iTween.EaseType.easeOutQuad } });

    yield return new WaitForSeconds(DropTime * TimeScale);
    OnDrop(EventArgs.Empty);

    yield return new WaitForSeconds(FinishWaitTime * TimeScale);

    iTween.ScaleTo(this.gameObject, new Hashtable { { "scale", scaleBeforeSquash },
                                                    { "easetype", iTween.EaseType.easeOutQuad },
                                                    { "time", UnsquashTime * TimeScale }
    });
    yield return new WaitForSeconds(UnsquashTime * TimeScale);
  }

  public event EventHandler Drop;

  protected virtual void OnDrop(EventArgs e) {
    if (Drop != null) {
      Drop(this, e);
    }
  }

  /// <summary>
  /// Tweens a 0 to 1 parameter and blends from the values read at call time, lerping position and
  /// scale and slerping rotation. The caller's args supply the ease type and are filled in place.
  /// </summary>
  static void TweenTransformTo(GameObject go, Vector3 position, Quaternion rotation, Vector3 scale, float time, Hashtable args) {
    var cachedTransform = go.transform;

    var firstPos = cachedTransform.position;
    var firstRot = cachedTransform.rotation;
    var firstScale = cachedTransform.localScale;

    args["from"] = 0f;
    args["to"] = 1f;
    args ["onupdate"] = (Action<float>)((t) => {
        cachedTransform.position = Vector3.Lerp(firstPos, position, t);
        cachedTransform.rotation = Quaternion.Slerp(firstRot, rotation, t);
        cachedTransform.localScale = Vector3.Lerp(firstScale, scale, t);
      });
    args["time"] = time;

    iTween.ValueTo(go, args);
  }

  static void TweenSpring(GameObject go, float springCount, float minScale, float maxScale, float time) {
    var cachedTransform = go.transform;

    var args = new Hashtable();
    args["from"] = 0f;
    args["to"] = 1f;
    args ["onupdate"] = (Action<float>)((t) => {
        // The cosine runs springCount cycles over the tween and is mapped from [-1,1] to [0,1].
        // The scale starts at maxScale, and with 2.5 cycles cos(5π) = -1 maps to 0, so it ends at
        // minScale.
        float scaleRate = Mathf.Cos(2 * Mathf.PI * springCount * t);

        scaleRate = (scaleRate + 1) / 2;

        // X and Z stay at maxScale; only Y springs.
        cachedTransform.localScale = new Vector3(maxScale, Mathf.Lerp(minScale, maxScale, scaleRate), maxScale);
      });
    args["easetype"] = iTween.EaseType.linear;
    args["time"] = time;

    iTween.ValueTo(go, args);
  }
}
