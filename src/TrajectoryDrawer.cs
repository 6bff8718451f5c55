/*
 * Draws a sling trajectory from an ICurve evaluated over the parameter range 0 to 1. A fixed pool
 * of point effects and one impact-point effect is created under a child root on first use. Each
 * LateUpdate samples the curve at roughly equal arc-length steps and places the pooled points
 * there, scrolling them along the curve over time, and places the impact point at the end of the
 * curve on the ground. Setting Curve to null makes the next LateUpdate return all effects and
 * reset, so a later curve builds a new pool.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// 射線描画クラス
/// </summary>
public class TrajectoryDrawer : MonoBehaviour
{
    //射線の点一つあたりの最大数
    public int MaxPointCount = 15;
    //射線の点一つあたりの間隔
    public float DistanceBetweenPoints = 1.0f;
    public Color NearColor = Color.white;
    public Color FarColor = Color.cyan;
    // 射線エフェクトをビルボード表示するかどうか
    public bool IsBillboard = true;
    //パーティクル作成済みフラグ
    private bool _created;
    //計算された射線
    private ICurve _curve;
    //親オブジェクト
    private Transform _root;
    //射線の点
    private List<TrajectoryPoint> _points;
    //着弾地点
    private TrajectoryPoint _endPoint;
    
    /// <summary>
    /// Parameter step used to measure arc length. Smaller steps give finer spacing at a higher
    /// evaluation cost.
    /// </summary>
    const float deltaPosition = 0.01f;

    /// <summary>
    /// Scales how fast the points scroll along the curve over time.
    /// </summary>
    const float scrollSpeed = 5.0f;
    
    public ICurve Curve
    {
        get { return _curve; }
        set { _curve = value; }
    }

    public bool ShowTrajectoryPoints
    {
        get;
        set;
    }

    public bool ShowEndPoint
    {
        get;
        set;
    }

    public void SetColor(Color nearColor, Color farColor)
    {
        NearColor = nearColor;
        FarColor = farColor;
    }

    /// <summary>
    /// Walks the curve parameter forward from position in steps of deltaPosition, adding chord
    /// lengths until the sum exceeds distance. It returns the parameter where that happens, or
    /// exactly 1 once the next step would reach the end. This makes the point list in LateUpdate
    /// finish at 1.
    /// </summary>
    static float GetCurvePositionByDistance(ICurve curve, float position, float distance, float deltaPosition)
    {
        float dist = 0.0f;
            
        float pos = position;

        while (true)
        {
            float np = pos + deltaPosition;

            if (np >= 1)
            {
                return 1;
            }

            float dd = (curve.Evaluate(np) - curve.Evaluate(pos)).magnitude;

            dist += dd;
            if (dist > distance)
            {
                return np;
            }
            pos = np;
        }
    }

    void Awake()
    {
        // Preloads MaxPointCount trajectory-point effects, the same number CreateTrajectory takes.
        Singleton<EffectManager>.I.LoadEffect(Singleton<EffectManager>.I.EffectParam.SlingSkill_TrajectoryPoint, MaxPointCount);
        ShowTrajectoryPoints = true;
    }
    
    void LateUpdate()
    {
        if (Curve == null)
        {
            DestroyTrajectory();
            return;
        }

        // Builds the pool only once; later frames return immediately.
        CreateTrajectory();
        
        if (ShowTrajectoryPoints)
        {
            List<float> spforPoints = new List<float>();
            
            spforPoints.Add(0);
            
            // Starts at 0 and keeps adding arc-length steps until a sample equals 1, so the last
            // entry is always the curve end.
            while (spforPoints.Last() < 1)
            {
                spforPoints.Add(GetCurvePositionByDistance(Curve, spforPoints.Last(), DistanceBetweenPoints, deltaPosition));
            }

            // Offset is elapsed time times scrollSpeed divided by the sample count. Adding it
            // modulo 1 makes the points flow along the curve and wrap.
            float pos = scrollSpeed * Time.time / spforPoints.Count;
            int index = 0;

            if (index < _points.Count)
            {
                _points[index].IsBillboard = IsBillboard;
                _points[index].transform.position = Curve.Evaluate((pos) % 1.0f);
                // Pool slot 0 is positioned but kept hidden, so at most MaxPointCount minus 1
                // points show.
                _points[index].gameObject.SetActive(false);
            }
            index++;

            foreach (var point in spforPoints)
            {
                if (index < _points.Count)
                {
                    _points[index].IsBillboard = IsBillboard;
                    _points[index].Initialize(1, 
                        ( 1.0f - (float) index / (float) MaxPointCount) * 2, 0.7f, Color.white);
                    _points[index].transform.position = Curve.Evaluate((point + pos) % 1.0f);
                    _points[index].gameObject.SetActive(true);
                    index++;
                }
            }

            // Deactivates leftover pool slots when the curve yields fewer samples than the pool
            // holds.
            for (; index < _points.Count; index++)
            {
                _points[index].gameObject.SetActive(false);
            }            
        }

        if (ShowEndPoint)
        {
            _endPoint.Initialize(1, 0, 0.9f, this.FarColor);
            _endPoint.transform.position = Curve.Evaluate(1.0f);
            // The impact marker sits at the curve end with its height forced to 0.
            _endPoint.transform.position = _endPoint.transform.position.MergeY(0f);

            // Uses this object's rotation plus a 90-degree turn about the x axis.
            _endPoint.transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles + Vector3.left * 90f);
            _endPoint.gameObject.SetActive(true);
        }

        _root.gameObject.SetActive(true);
    }

    void CreateTrajectory()
    {
        if (_created)
        {
            return;
        }

        _root = new GameObject("Trajectory").transform;
        _root.parent = transform;
        _root.transform.localPosition = Vector3.zero;
        _root.gameObject.SetActive(false);

        _points = new List<TrajectoryPoint>();

        for (int i = 0; i < MaxPointCount; i++)
        {
            // Each pooled effect is created 1000 units below the origin, hidden, and parented to
            // the root with identity local rotation.
            var point = UnityUtils.GetComponent<TrajectoryPoint>(Singleton<EffectManager>.I.CreateEffect(Singleton<EffectManager>.I.EffectParam.SlingSkill_TrajectoryPoint, Vector3.down * 1000), true);
            point.gameObject.SetActive(false); // default
            point.transform.parent = _root;
            point.transform.localRotation = Quaternion.identity;
            _points.Add(point);
        }

        _endPoint = UnityUtils.GetComponent<TrajectoryPoint>(Singleton<EffectManager>.I.CreateEffect(Singleton<EffectManager>.I.EffectParam.SlingSkill_ImpactPoint, Vector3.down * 1000), true);
        _endPoint.gameObject.SetActive(false);
        _endPoint.transform.parent = _root;
        _endPoint.transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles + Vector3.left * 90f);
        
        // Reset only by DestroyTrajectory.
        _created = true;
    }

    void DestroyTrajectory()
    {
        if (_points != null)
        {
            foreach (var point in _points)
            {
                // Effects are returned through EffectManager rather than destroyed directly. The
                // root object is destroyed afterwards.
                Singleton<EffectManager>.I.DestroyEffect(point.GetComponent<EffectBase>());
            }
            _points = null;
        }

        if (_endPoint)
        {
            Singleton<EffectManager>.I.DestroyEffect(_endPoint.GetComponent<EffectBase>());
            _endPoint = null;
        }

        if (_root != null)
        {
            Destroy(_root.gameObject);
            _root = null;
        }

        // Clearing Curve and _created lets a later non-null Curve rebuild a fresh pool.
        Curve = null;
        _created = false;
    }
}
