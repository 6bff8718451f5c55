/*
 * Flies the object along a five-point Bezier curve from where it stands to a point just above the
 * throw target. An iTween value tween drives the motion at a steady speed. ThrowAtImpl builds the
 * curve and stores it in _curve, then waits out the tween so the throw coroutine ends when the
 * flight does. OnDrawGizmos reads the same _curve to draw the control polygon and the sampled
 * path.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class BubbleThrowable : Throwable {
  const float TARGET_HEIGHT = 1.1f;

  public Vector3 Up = Vector3.forward;
  BezierCurve _curve;

  protected override IEnumerator ThrowAtImpl() {
    var points = new List<Vector3>();
    points.Add(this.gameObject.transform.position);

    // The curve ends TARGET_HEIGHT (1.1) units above the target rather than on it.
    var last = CurrentTarget + Vector3.up * TARGET_HEIGHT;
    Vector3 dir = CurrentTarget - this.gameObject.transform.position;
    var forward = dir.normalized;
    var right = Vector3.Cross(Up, forward).normalized;

    points.Add(points[0] + Up * 1.0f);

    // The third control point is moved sideways by a random amount between -5 and 5 and two units
    // forward, then flattened and lifted five units, so each throw arcs differently.
    float rightOffset = Random.Range(-5f, 5f);
    points.Add(Vector3Utils.ProjectOnPlane(points[0] + right * rightOffset + forward * 2f, Vector3.up) + Vector3.up * 5.0f);
    points.Add(Vector3Utils.ProjectOnPlane((points[1] + last) * 0.8f, Vector3.up) + Vector3.up * 1.0f);
    points.Add(last);

    _curve = new BezierCurve(points.ToArray());

    // Duration is curve length over 6, about 6 units per second; a 12-unit curve takes 2 seconds.
    float time = CurveUtils.GetDistance(_curve, 0.01f) / 6.0f;
    var args = new Hashtable();
    args["name"] = "bubble";
    args["from"] = 0f;
    args["to"] = 1f;
    args["onupdate"] = (System.Action<float>)((t) => {
        transform.position = _curve.Evaluate(t);
      });
    args["time"] = time;
    args["easetype"] = iTween.EaseType.linear;
    iTween.ValueTo(gameObject, args);
    yield return new WaitForSeconds(time);
  }

  void OnDrawGizmos() {
    if (_curve.controlPoints == null) return;

    Gizmos.color = Color.blue;
    Gizmos.DrawLine(_curve.controlPoints[0], _curve.controlPoints[0] + Up * 100);

    Gizmos.color = Color.green;
    foreach (var l in GeometryUtils.GetLines(_curve.controlPoints)) {
      Gizmos.DrawLine(l.point1, l.point2);
    }

    Gizmos.color = Color.red;
    foreach (var l in GeometryUtils.GetLines(_curve, 128)) {
      Gizmos.DrawLine(l.point1, l.point2);
    }
  }
}
