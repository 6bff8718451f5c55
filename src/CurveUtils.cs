/*
 * Approximates a curve's length by sampling it every deltaPosition and summing straight-line
 * segment lengths.
 */
using UnityEngine;

/// <summary>
/// ICurveの拡張メソッドを定義したクラス
/// </summary>
public static class CurveUtils
{
    /// <summary>
    /// 指定したdeltaPositionを変位とした時の実際の曲線距離を返します
    /// </summary>
    /// <param name="curve"></param>
    /// <param name="deltaPosition"></param>
    /// <returns></returns>
    public static float GetDistance(this ICurve curve, float deltaPosition)
    {
        var distance = 0f;
        var prevPoint = curve.Evaluate(0);
        var cursor = 0f;
        // deltaPosition must be positive for the loop to end. The last sample can pass 1, e.g. 0.3
        // samples 0.3, 0.6, 0.9, 1.2, and the final step then adds the segment back to
        // Evaluate(1).
        while (cursor < 1)
        {
            cursor += deltaPosition;
            var currentPoint = curve.Evaluate(cursor);
            distance += (currentPoint - prevPoint).magnitude;
            prevPoint = currentPoint;
        }

        distance += (curve.Evaluate(1) - prevPoint).magnitude;
        return distance;
    }
}
