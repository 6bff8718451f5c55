/*
 * Builds a bouncing path from Point1 to Point2 out of parabolic hops whose ground length and
 * height shrink geometrically by Bounciness. Each hop gets an equal share of t, so later, shorter
 * hops move more slowly along the ground.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// 3次元バウンド曲線クラス
/// </summary>
public struct BounceCurve : ICurve
{
	public Vector3 Point1;
	public Vector3 Point2;
	public float Height;
	public int BounceCount;
	public float Bounciness;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="point1"></param>
    /// <param name="point2"></param>
    /// <param name="height"></param>
    /// <param name="bounceCount">バウンド数</param>
    /// <param name="bounciness">バウンドのさがり具合</param>
	public BounceCurve(Vector3 point1, Vector3 point2, float height, int bounceCount, float bounciness)
	{
		Point1 = point1;
		Point2 = point2;
		Height = height;
		BounceCount = bounceCount;
		Bounciness = bounciness;
	}

	public Vector3 Evaluate(float t)
	{

		return Bounce(Point1, Point2, Height, BounceCount, Bounciness, t);
	}

    private static Vector3 Bounce(Vector3 point1, Vector3 point2, float height, int bounceCount, float bounciness, float t)
    {
        // Geometric sum 1 + b + … + b^(n-1) that normalizes hop lengths; for b=0.5 and n=2 it is
        // 1.5, giving lengths 0.667 and 0.333 of the span.
        var sum = (Mathf.Pow(bounciness, bounceCount) - 1f) / (bounciness - 1f);
        var prevLength = 0f;
        var length = 0f;
        var prevPercentage = 0f;
        var percentage = 0f;
        
        foreach (int index in Enumerable.Range(0, bounceCount))
        {
            var currentLength = Mathf.Pow(bounciness, index);
            prevPercentage = percentage;
            percentage += 1f / bounceCount;
            prevLength = length;
            length += currentLength / sum;
            if (t <= percentage)
            {
                var localPoint1 = Vector3.Lerp(point1, point2, prevLength);
                var localPoint2 = Vector3.Lerp(point1, point2, length);
                // Only the first hop starts at Point1's height; every hop lands at Point2's
                // height.
                if (index <= 0)
                {

                    localPoint2.y = point2.y;
                }
                else
                {
                    // ローカルポイント2と1をY座標はダミー用の座標に
                    localPoint1.y = point2.y;
                    localPoint2.y = point2.y;
                }

                // Rescales t within the hop: with 2 hops, t=0.75 gives localT 0.5, the peak of the
                // second hop, whose height is height times b.
                var localT = (t - prevPercentage) / (1f / bounceCount);
                var parabolicCurve = new ParabolicCurve(localPoint1, localPoint2, height * currentLength);
                return parabolicCurve.Evaluate(localT);
            }
        }

        // Reached when bounceCount is zero or t lies past every hop.
        return default(Vector3);
    }
}
