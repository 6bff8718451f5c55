/*
 * Evaluates a Bézier curve with any number of control points as a Bernstein-weighted sum; Evaluate
 * passes to BezierCurveFunction, which calls Bernstein per point, built from Binaminal and a float
 * Factorial.
 */
using UnityEngine;

/// <summary>
/// 3次元ベジェ曲線クラス
/// </summary>
public struct BezierCurve : ICurve
{
    public Vector3[] controlPoints;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="controlPoints">制御点。始点から順番に設定すること</param>
    public BezierCurve(params Vector3[] controlPoints)
    {
        this.controlPoints = controlPoints;
    }


    public Vector3 Evaluate(float t)
    {
        return BezierCurveFunction(controlPoints, t);
    }



    private static Vector3 BezierCurveFunction(Vector3[] controlPoints, float t)
    {
        if (controlPoints == null)
        {
            return Vector3.zero; 
        }

        // n points give degree n-1; e.g. 3 points at t=0.5 are weighted 0.25, 0.5 and 0.25. An
        // empty array yields Vector3.zero.
        var n = controlPoints.Length;
        var ret = Vector3.zero;
        for (int i = 0; i < n; i++)
        {
            ret += controlPoints[i] * Bernstein(i, n - 1, t);
        }

        return ret;
    }

    private static float Bernstein(int i, int n, float t)
    {
        return Binaminal(i, n) * Mathf.Pow(t, i) * Mathf.Pow(1 - t, n - i); 
    }

    private static float Binaminal(int i, int n)
    {
        return Factorial(n) / (Factorial(i) * Factorial(n - i)); 
    }

    private static float Factorial(int n)
    {
        var sum = 1f;
        for (int i = 2; i <= n; i++)
        {
            sum *= i;
        }

        return sum;
    }
}
