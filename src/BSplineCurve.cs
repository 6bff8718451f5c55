/*
 * Evaluates a B-spline curve by mapping a 0–1 parameter onto the knot range and summing control
 * points weighted by basis values from the recursive B. Evaluate feeds BSplineFunction, which
 * calls B once per summed control point, and B recurses down on degrees until it reaches the
 * piecewise-constant case. The struct holds only array references, so copies share the same
 * control points and knots.
 */
using UnityEngine;

/// <summary>
/// 3次元B-Spline曲線クラス
/// </summary>
public struct BSplineCurve : ICurve
{
    public Vector3[] controlPoints;
    public float[] knots;
    public int degrees;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="controlPoints">制御点。始点から順番に入れる</param>
    /// <param name="knots">ノット。degrees+2の要素数にしてください</param>
    /// <param name="degrees">次数。基本的には3</param>
    public BSplineCurve(Vector3[] controlPoints, float[] knots, int degrees)
    {
        this.controlPoints = controlPoints;
        this.knots = knots;
        this.degrees = degrees;
    }

    public Vector3 Evaluate(float t)
    {
        // t=0 maps to knots[1] and t=1 to knots[degrees+1]; e.g. degrees 3 with knots 0,1,…,6
        // gives x running from 1 to 4.
        var targetPoint = Mathf.Lerp(knots[1], knots[degrees + 2 - 1], t);
        return BSplineFunction(controlPoints, knots, degrees, targetPoint);
    }

    /// <summary>
    /// B-Spline関数の計算処理
    /// </summary>
    /// <param name="controlPoints"></param>
    /// <param name="knots"></param>
    /// <param name="degrees"></param>
    /// <param name="x"></param>
    /// <returns></returns>
    public static Vector3 BSplineFunction(Vector3[] controlPoints, float[] knots, int degrees, float x)
    {
        var result = Vector3.zero;
        // Sums knots.Length - degrees - 1 terms, so controlPoints needs at least that many
        // entries; 7 knots with degrees 3 use controlPoints[0..2].
        for(int i=0; i<=knots.Length - degrees - 2; i++)
        {
            result += controlPoints[i] * B(knots, degrees, x, i);
        }
        return result;
    }


    /// <summary>
    /// B-Spline基底関数
    /// </summary>
    /// <param name="knots"></param>
    /// <param name="degrees"></param>
    /// <param name="x"></param>
    /// <param name="i"></param>
    /// <returns></returns>
    public static float B(float[] knots, int degrees, float x, int i)
    {
        // Base case with a half-open span, so an x equal to knots[i+1] belongs to the next span,
        // not this one.
        if(degrees == 1)
        {
            if(x >= knots[i] && x < knots[i+1])
            {
                return 1;
            }
            return 0;
        }

        var result = 0f;
        var frac = knots[i+degrees-1] - knots[i];
        // A zero-width span, from repeated knots, drops that term instead of dividing by zero; the
        // second term below follows the same rule.
        if(frac != 0)
        {
            result += B(knots, degrees - 1, x, i) * ((x - knots[i]) / frac);
        }

        frac = knots[i+degrees] - knots[i+1];
        if(frac != 0)
        {
            result += B(knots, degrees - 1, x, i+1) * ((knots[i+degrees] - x) / frac);
        }

        return result;
    }
}
