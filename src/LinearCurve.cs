using UnityEngine;
using System.Linq;

/// <summary>
/// 3次元線型曲線クラス
/// </summary>
public class LinearCurve : ICurve
{
	public Vector3[] Points;
	public int TargetId = -1; // PointにTarget情報が入っている際にTargetのIdを保持する
	
	public LinearCurve(Vector3[] points, int targetId = -1)
	{
		Points = points;
		TargetId = targetId;
	}

    /// <summary>
    /// この曲線の総計算距離を求める
    /// </summary>
    /// <returns></returns>
    public float CalculateTotalDistance()
	{
		var distance = 0f;

		for (int i = 0; i < Points.Length - 1; i ++)
		{
			distance += (Points[i + 1] - Points[i]).magnitude;
		}
		
		return distance;
	}
	
	/// <summary>
	/// t is treated as a fraction of total length, not of point count. For example, with points
	/// (0,0,0), (1,0,0), (3,0,0) and t=0.5, the result is (1.5,0,0).
	/// </summary>
	public Vector3 Evaluate (float t)
	{
		var totalDistance = CalculateTotalDistance();
		var curveSize = 0f;

		for (int i = 0; i < Points.Length - 1; i ++)
		{
			var start = Points[i];
			var end = Points[i + 1];
			var magnitude = (end - start).magnitude;
			
			var prevCurveSize = curveSize;
			curveSize += magnitude / totalDistance;
			// All points being identical gives a total of 0, so localT becomes NaN. A t above 1
			// falls through to the last point.
			if(t <= curveSize)
			{
				var localT = (t - prevCurveSize) / (magnitude / totalDistance);
				return Vector3.Lerp(start, end, localT);
			}
		}
		
		return Points.Last();
	}
}
