using UnityEngine;

/// <summary>
/// 3次元放物線曲線クラス
/// </summary>
public struct ParabolicCurve : ICurve
{
	public Vector3 Point1;
	public Vector3 Point2;
	public float Height;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="point1"></param>
    /// <param name="point2"></param>
    /// <param name="height"></param>
	public ParabolicCurve(Vector3 point1, Vector3 point2, float height)
	{
		Point1 = point1;
		Point2 = point2;
		Height = height;
	}
	
	public Vector3 Evaluate (float t)
	{
		return Parabola(Point1, Point2, Height, t);
	}

    /// <summary>
    /// 放物線の計算
    /// </summary>
    /// <param name="point1"></param>
    /// <param name="point2"></param>
    /// <param name="height"></param>
    /// <param name="t"></param>
    /// <returns></returns>
    private static Vector3 Parabola(Vector3 point1, Vector3 point2, float height, float t)
	{
		var position = Vector3.Lerp(point1, point2, t);

		// m runs from -1 to 1, so the lift is 0 at the ends and reaches the full height at t=0.5.
		// The peak rises from the straight line between the points, not from a fixed y.
		var m = 2*t - 1;
		position.y += (1 - m*m) * height;

		return position;
	}
}
