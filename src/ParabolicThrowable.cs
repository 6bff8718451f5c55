/*
 * Moves the object along a BounceCurve from its start to the throw target, one step per frame,
 * over a time set by horizontal distance divided by Speed, then freezes its rigidbody if it has
 * one.
 */
using System.Collections;

using UnityEngine;

public class ParabolicThrowable : Throwable {
  public float Speed = 10f;
  public float Height = 1f;
  public int BounceCount = 1;
  public float Bounciness = 0.5f;
  public bool isValid = true;

  private Transform _cachedTransform;

  void Awake() {
    _cachedTransform = transform;
  }

  protected override IEnumerator ThrowAtImpl() {
    var startPos = _cachedTransform.position;

    float distance = Vector3Utils.ProjectOnPlane(CurrentTarget - startPos, Vector3.up).magnitude;
    // Twenty units at Speed 10 take 2 seconds, with t/time rising from 0 toward 1.
    for (float time = distance / Speed, t = 0f; t < time; t += Time.deltaTime) {
      // With isValid cleared the position is left alone while the timing still runs.
      if (isValid) {
        _cachedTransform.position = new BounceCurve(startPos, CurrentTarget, Height, BounceCount, Bounciness).Evaluate(t / time);
      }
      yield return null;
    }
    // The loop stops before t reaches time, so evaluating at 1 places the object exactly at the
    // curve's end.
    if (isValid) {
      _cachedTransform.position = new BounceCurve(startPos, CurrentTarget, Height, BounceCount, Bounciness).Evaluate(1);
    }

    if (rigidbody) {
      rigidbody.constraints = RigidbodyConstraints.FreezeAll;
    }
  }
}
