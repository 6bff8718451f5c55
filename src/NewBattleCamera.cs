/*
 * Drives a battle camera that orbits a focus point: UpdateTransform turns Yaw, Pitch and Distance
 * around TargetPoint into a position and rotation, and every motion method changes those values
 * and then calls it. Framing methods gather points from objects' renderer bounds or positions and
 * reduce them to one point with CalculateTargetPoint. They then either tween to it with iTween
 * (Dolly, Pan, DollyWithPanImpl) or step toward it on each call (UpdateDolly). Tweens are named
 * "dolly" or "pan", so a new one stops the running one of the same name; pan tweens lock
 * InputCameraController's input with a shared key until they complete. The projection's field of
 * view and vertical shift are reapplied every frame and on orientation changes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Awake overwrites every orbit setting and limit below, except TargetPoint and VerticalShift, with
/// the defaults before the first UpdateTransform, so values set in the inspector for those fields
/// do not survive.
/// </summary>
public class NewBattleCamera : MonoBehaviour
{
    // デフォルト設定
    private const float defaultYaw = 0f;
    /// <summary>
    /// Pitch starts at 22 degrees, inside the 20..50 range that Awake clamps it to.
    /// </summary>
    private const float defaultPitch = 22f;
    /// <summary>
    /// The default distance equals the minimum, so the camera starts fully zoomed in; tweens clamp
    /// requested distances into MinDistance..MaxDistance, 5..20 by default.
    /// </summary>
    private const float defaultDistance = 5f;
    private const float defaultMinDistance = 5f;
    private const float defaultMaxDistance = 20f;
    private const float defaultMinPitch = 20f;
    private const float defaultMaxPitch = 50f;
    /// <summary>
    /// Used as the maximum speed for Vector3.SmoothDamp in UpdateDolly, in world units per second.
    /// </summary>
    private const float defaultSpeed = 50f;
    // フィールドオブビュー(縦方向の画角)
    public const float vFOV = 70f;
    /// <summary>
    /// カメラ注視地点
    /// </summary>
    public Vector3 TargetPoint;
    /// <summary>
    /// 水平角度
    /// </summary>
    public float Yaw;
    /// <summary>
    /// 垂直角度
    /// </summary>
    public float Pitch;
    /// <summary>
    /// 距離
    /// </summary>
    public float Distance;
    /// <summary>
    /// カメラ位置最小距離
    /// </summary>
    public float MinDistance;
    /// <summary>
    /// カメラ位置最大距離
    /// </summary>
    public float MaxDistance;
    /// <summary>
    /// 垂直角度の下限
    /// </summary>
    public float MinPitch;
    /// <summary>
    /// 垂直角度の上限
    /// </summary>
    public float MaxPitch;
    /// <summary>
    /// カメラ移動速度
    /// </summary>
    public float Speed;
    /// <summary>
    /// コンポーネントキャッシュオブジェクト
    /// </summary>
    private ComponentCache _componentCache;
    /// <summary>
    ///   additional vertical shift of projection matrix [-1, 1]
    /// </summary>
    [Range(-1.0f, 1.0f)]
    public float VerticalShift;
    /// <summary>
    /// Static key, so every NewBattleCamera locks and unlocks InputCameraController's InputLocker
    /// under the same object.
    /// </summary>
    private static readonly object TWEEN_USER_OPERATION_LOCKER = new object();
    /// <summary>
    /// True while DollyWithPanImpl holds the input lock; ReleasePanDollyLock clears it before
    /// unlocking, so each acquisition is released at most once.
    /// </summary>
    private bool _panDollyLocked;
    /// <summary>
    /// Degrees applied to the camera on each projection update; Awake replaces this 50 with vFOV.
    /// </summary>
    private float _fov = 50f;
    public float fov
    {
        get { return _fov; }
    }

    /// <summary>
    /// Divides the vertical angle by the aspect ratio, e.g. 1920x1080 gives 70 / 1.778 ≈ 39.4
    /// degrees; used for every orientation other than portrait.
    /// </summary>
    float hFOV
    {
        get { return vFOV / ((float)Screen.width / (float)Screen.height); }
    }

    /// <summary>
    /// カメラ位置までの滑らかさ
    /// </summary>
    private float CameraDamp = 0.05f;
    /// <summary>
    /// ComponentCache
    /// </summary>
    public ComponentCache ComponentCache
    {
        get
        {
            return _componentCache;
        }
    }
    /// <summary>
    /// オブジェクトのTransform
    /// </summary>
    public Transform CachedTransform { get; private set; }
    /// <summary>
    /// オブジェクトのCamera
    /// </summary>
    public Camera CachedCamera { get; private set; }
    /// <summary>
    /// 全ての設定を初期化する
    /// </summary>
    public void RestoreToDefaultSettings()
    {
        // Resets the orbit, limits and speed but not TargetPoint, and does not move the camera
        // until UpdateTransform runs.
        Yaw = defaultYaw;
        Pitch = defaultPitch;
        Distance = defaultDistance;
        MinDistance = defaultMinDistance;
        MaxDistance = defaultMaxDistance;
        MinPitch = defaultMinPitch;
        MaxPitch = defaultMaxPitch;
        Speed = defaultSpeed;
    }
    /// <summary>
    /// 指定オブジェクト達にフォーカスする
    /// </summary>
    /// <param name="gameObjects">GameObjects.</param>
    /// <param name="time">Time.</param>
    public YieldInstruction Dolly(IEnumerable<GameObject> gameObjects, float time)
    {
        // Pairs each object with its filtered renderers, then expands each renderer's bounds into
        // the vertices GeometryUtils.CreateAABBVertices returns, giving the point cloud to frame.
        var renderers = gameObjects.SelectMany(go => GetRenderersInGameObject(go), (go, r) => new { go, r });
        // The query is lazy: Any() and each of CalculateTargetPoint's four scans rerun the
        // renderer search.
        var vertices = renderers.SelectMany(a => GeometryUtils.CreateAABBVertices(a.r.bounds) , (a, vertex) => vertex);
        // With no renderer vertices nothing moves and null is returned, which a coroutine yields
        // as a single-frame wait.
        if (!vertices.Any())
        {
            return null;
        }
        // Only the focus point changes target; the current Distance is passed as the end distance.
        return DollyImpl(CalculateTargetPoint(vertices), Distance, time);
    }
    public YieldInstruction Dolly(Transform target, float distance, float time)
    {
        // Aims above the pivot by half the height of the target's renderer bounds, e.g. bounds
        // from y 0 to y 2 lift the focus by 1.
        var offset = Vector3.up * GetCenterOfTransform(target).y;
        return DollyImpl(target.position + offset, distance, time);
    }

    private YieldInstruction DollyImpl(Vector3 targetPoint, float distance, float time)
    {
        // Clearing the chase target and its distance hands the camera to this tween;
        // StartChasingFromDolly sets a target again after the wait.
        ComponentCache.GetComponent<ChaseCameraController>(true).ChasingTarget = null;
        ComponentCache.GetComponent<ChaseCameraController>(true).Distance = null;
        // Start values are captured now, so each step interpolates from where the camera was at
        // call time.
        var initialTargetPoint = TargetPoint;
        var initialDistance = Distance;

        var args = new Hashtable();
        args["name"] = "dolly";
        args["from"] = 0f;
        args["to"] = 1f;
        // iTween drives t from 0 to 1 with ease-in-out, and each step lerps focus and distance and
        // then places the camera. The end distance is clamped, e.g. 30 with the default 5..20
        // range ends at 20.
        args["onupdate"] = new Action<float>(t =>
        {
            TargetPoint = Vector3.Lerp(initialTargetPoint, targetPoint, t);
            Distance = Mathf.Lerp(initialDistance, Mathf.Clamp(distance, MinDistance, MaxDistance), t);
            UpdateTransform();
        });
        args["time"] = time;
        args["easetype"] = iTween.EaseType.easeInOutQuad;

        ReleasePanDollyLock();
        // Stopping by name lets only one "dolly" tween run on this object, so a new call replaces
        // an older one partway through.
        iTween.StopByName(gameObject, "dolly");
        iTween.ValueTo(gameObject, args);
        // The wait lasts as long as the tween, so callers can yield on it or pass it to
        // AIUtil.InvokeAfterCoroutine.
        return new WaitForSeconds(time);
    }

    /// <summary>
    /// Objects passed here need at least one qualifying renderer: CalculateTargetPoint calls
    /// First() on the vertices, which throws on an empty sequence.
    /// </summary>
    private YieldInstruction DollyWithPan(IEnumerable<GameObject> gameObjects, Quaternion rotation, float distance, float time)
    {
        var renderers = gameObjects.SelectMany(go => GetRenderersInGameObject(go), (go, r) => new { go, r });
        var vertices = renderers.SelectMany(a => GeometryUtils.CreateAABBVertices(a.r.bounds), (a, vertex) => vertex);
        return DollyWithPanImpl(CalculateTargetPoint(vertices), rotation, distance, time);
    }

    /// <summary>
    /// Unlocks only when this instance holds the lock, so oncomplete, a new dolly and UpdateDolly
    /// can all call it without unlocking twice.
    /// </summary>
    private void ReleasePanDollyLock()
    {
        if (_panDollyLocked)
        {
            _panDollyLocked = false;
            ComponentCache.GetComponent<InputCameraController>(true).InputLocker.Unlock(TWEEN_USER_OPERATION_LOCKER);
        }
    }

    private YieldInstruction DollyWithPanImpl(Vector3 targetPoint, Quaternion targetRot, float distance, float time)
    {
        ComponentCache.GetComponent<ChaseCameraController>(true).ChasingTarget = null;
        // User camera input is locked for the duration of the tween and released in oncomplete,
        // or when another dolly stops the tween first.
        ReleasePanDollyLock();
        ComponentCache.GetComponent<InputCameraController>(true).InputLocker.Lock(TWEEN_USER_OPERATION_LOCKER);
        _panDollyLocked = true;

        var initialTargetPoint = TargetPoint;
        var initialDistance = Distance;
        // The starting rotation comes from the transform, so its pitch takes part in the slerp,
        // but only the blended yaw is written back.
        var initialRot = CachedTransform.rotation;

        var args = new Hashtable();
        args["name"] = "dolly";
        args["from"] = 0f;
        args["to"] = 1f;
        args["onupdate"] = new Action<float>(t =>
        {
            TargetPoint = Vector3.Lerp(initialTargetPoint, targetPoint, t);
            Distance = Mathf.Lerp(initialDistance, Mathf.Clamp(distance, MinDistance, MaxDistance), t);
            // Pitch stays as it is; only the heading swings toward targetRot while focus and
            // distance move.
            var rot = Quaternion.Slerp(initialRot, targetRot, t);
            Yaw = rot.eulerAngles.y;
            UpdateTransform();
        });
        args["oncomplete"] = new Action(() =>
        {
            ReleasePanDollyLock();
        });
        args["time"] = time;
        args["easetype"] = iTween.EaseType.easeInOutQuad;

        iTween.StopByName(gameObject, "dolly");
        iTween.ValueTo(gameObject, args);
        return new WaitForSeconds(time);
    }

    /// <summary>
    /// 指定オブジェクト達にフォーカスする(ドリー移動更新)
    /// </summary>
    /// <param name="targets">Targets.</param>
    /// <param name="attacker">Attacker.</param>
    /// <param name="distance">Distance.</param>
    public void UpdateDolly(HashSet<StageObjectBase> targets, StageObjectBase attacker, float distance)
    {
        // Without targets nothing is framed, not even the extra object passed alongside them.
        if (!targets.Any())
        {
            return;
        }
        StageObjectBase[] GameObjects = new StageObjectBase[targets.Count + 1];
        targets.CopyTo(GameObjects);
        // The array has one slot beyond the set for the extra object; when the set already
        // contains it, that slot stays null and the filter below drops it.
        if (!GameObjects.Contains(attacker))
        {
            // Null entries, destroyed objects and inactive objects are dropped before their cube
            // vertices are collected, so if none remain the Vector3 overload returns without
            // moving.
            GameObjects[targets.Count] = attacker;
        }
        
        // ターゲット情報をVector3配列に変換
        var vertices = GameObjects.Where(go => go != null && go.gameObject != null && go.gameObject.activeInHierarchy)
                                  .SelectMany(go => go.GetCubeVertices(), (go, vertex) => vertex);
        // ドリー処理
        UpdateDolly(vertices, distance);
    }
    /// <summary>
    /// 指定オブジェクト達にフォーカスする(ドリー移動更新)
    /// </summary>
    /// <param name="targets">Targets.</param>
    /// <param name="distance">Distance.</param>
    public void UpdateDolly(IEnumerable<Transform> targets, float distance)
    {
        // Frames the pivots only, not renderer bounds; the array is built once so later scans
        // don't enumerate the transforms again.
        if (!targets.Any())
        {
            return;
        }
        UpdateDolly(targets.Select(t => t.position).ToArray(), distance);
    }
    /// <summary>
    /// 指定オブジェクト達にフォーカスする(ドリー移動更新)
    /// </summary>
    /// <param name="targetPoints">Target points.</param>
    /// <param name="distance">Distance.</param>
    public void UpdateDolly(IEnumerable<Vector3> targetPoints, float distance)
    {
        // Nothing is tweened here: each call moves TargetPoint part of the way toward the framed
        // point, so it has to be called repeatedly to converge.
        if (!targetPoints.Any())
        {
            return;
        }
        // CalculateTargetPoint needs at least one point, which the check above guarantees.
        var cameraTarget = CalculateTargetPoint(targetPoints);
        var prevTargetPoint = Vector3.zero;
        // When TryClampByMap returns true, the clamped value is treated as a camera position and
        // turned into a focus point by stepping Distance along the current view direction, the
        // reverse of CalculateTransform's offset. For example, Pitch 22, Yaw 0 and Distance 5 add
        // (0, -1.87, 4.64). Otherwise the point is used as the focus directly.
        if (TryClampByMap(ref cameraTarget))
        {
            var rot = Quaternion.Euler(Pitch, Yaw, 0.0f);
            var negativeDistance = rot * Vector3.forward * Distance;
            prevTargetPoint = cameraTarget + negativeDistance;
        }
        else
        {
            prevTargetPoint = cameraTarget;
        }
        // ドリー処理を止める
        ReleasePanDollyLock();
        // A running dolly tween rewrites TargetPoint in its onupdate, so it is stopped and the
        // chase cleared before stepping.
        iTween.StopByName(gameObject, "dolly");
        ComponentCache.GetComponent<ChaseCameraController>(true).ChasingTarget = null;
        // 計算した位置に向けて滑らかに移動させる
        Vector3 v = Vector3.zero;
        // Velocity starts at zero on every call, so no momentum carries over between calls; smooth
        // time is 0.1 s (CameraDamp 0.05 doubled), speed is capped at Speed, and the frame's
        // deltaTime is used.
        TargetPoint = Vector3.SmoothDamp(TargetPoint, prevTargetPoint, ref v, CameraDamp * 2.0f, Speed);
        UpdateTransform();
    }

    /// <summary>
    /// 指定した位置をカメラの注視点にする
    /// </summary>
    /// <returns>The time.</returns>
    /// <param name="targetPoints">Target points.</param>
    /// <param name="time">Time.</param>
    public YieldInstruction Pan(IEnumerable<Vector3> targetPoints, float time)
    {
        // Returns null without locking input when there is nothing to look at.
        if (!targetPoints.Any())
        {
            return null;
        }

        // Input stays locked until oncomplete; this lock is not tracked by _panDollyLocked, so
        // ReleasePanDollyLock does not release it.
        ComponentCache.GetComponent<InputCameraController>(true).InputLocker.Lock(TWEEN_USER_OPERATION_LOCKER);

        Vector3 min, max;
        // 対象座標群からAABBのMin/Maxを求める
        GeometryUtils.CreateAABBFromPoints(targetPoints, out min, out max);
        // Minから見たMaxの半分の位置に移動(AABBの中心点に移動)
        var targetPoint = (min + max) / 2f;

        // The heading runs from the current focus point to the box centre, not from the camera;
        // only its yaw is applied, so the camera orbits TargetPoint until it faces that way.
        var initialRot = CachedTransform.rotation;
        var targetRot = Quaternion.LookRotation(targetPoint - TargetPoint);
        var args = new Hashtable();
        args["name"] = "pan";
        args["from"] = 0f;
        args["to"] = 1f;
        args["onupdate"] = new Action<float>(t =>
        {
            var rot = Quaternion.Slerp(initialRot, targetRot, t);
            Yaw = rot.eulerAngles.y;
            UpdateTransform();
        });
        args["oncomplete"] = new Action(() => 
        {
            ComponentCache.GetComponent<InputCameraController>(true).InputLocker.Unlock(TWEEN_USER_OPERATION_LOCKER);
        });
        args["time"] = time;
        args["easetype"] = iTween.EaseType.easeInOutQuad;
        // A new pan replaces a running one; "dolly" tweens have another name and can run at the
        // same time, and both call UpdateTransform.
        iTween.StopByName(gameObject, "pan");
        iTween.ValueTo(gameObject, args);
        return new WaitForSeconds(time);
    }

    public YieldInstruction Pan(IEnumerable<Transform> transforms, float time)
    {
        return Pan(transforms.Select(t => t.position), time);
    }

    public YieldInstruction Pan(Vector3 position, float time)
    {
        return Pan(new Vector3[] { position }, time);
    }

    public YieldInstruction StartChasingFromDolly(Transform target, float distance, float time)
    {
        // The same vertical offset is given to ChaseCameraController in the callback, so the chase
        // is set to the height the dolly aimed at.
        var offset = Vector3.up * GetCenterOfTransform(target).y;
        var dolly = DollyImpl(target.position + offset, distance, time);
        AIUtil.InvokeAfterCoroutine(this, () => 
        {
            ComponentCache.GetComponent<ChaseCameraController>(true).ChasingTarget = target;
            ComponentCache.GetComponent<ChaseCameraController>(true).ChasingTargetOffset = offset;
        }, dolly);
        return dolly;
    }

    public YieldInstruction StartChasingFromDollyWithPan(Transform target, Quaternion rotation, float distance, float time)
    {
        var offset = Vector3.up * GetCenterOfTransform(target).y;
        // Same as StartChasingFromDolly, but yaw also swings to rotation's heading and user input
        // stays locked during the tween.
        var dolly = DollyWithPanImpl(target.position + offset, rotation, distance, time);
        AIUtil.InvokeAfterCoroutine(this, () =>
        {
            ComponentCache.GetComponent<ChaseCameraController>(true).ChasingTarget = target;
            ComponentCache.GetComponent<ChaseCameraController>(true).ChasingTargetOffset = offset;
        }, dolly);
        return dolly;
    }

    /// <summary>
    /// レンダラー全体のAABBの大きさの半分を返す
    /// </summary>
    /// <returns>The center of transform.</returns>
    /// <param name="t">Transform.</param>
    private static Vector3 GetCenterOfTransform(Transform t)
    {
        // 対象オブジェクトからレンダラーを全取得
        var renderers = GetRenderersInGameObject(t.gameObject);
        // レンダラーのBundle
        var rendererBounds = renderers.SelectMany(r => GeometryUtils.CreateAABBVertices(r.bounds), (r, vertex) => vertex);
        // With no qualifying renderer the whole position is returned; callers read only .y, so the
        // pivot's own height then becomes the offset.
        if (!rendererBounds.Any())
        {
            return t.position;
        }

        // それらのMin/Maxを求める
        Vector3 min, max;
        // The method returns half the extent of the combined bounds, not a world position: e.g.
        // min (0,0,0) and max (1,2,1) give (0.5,1,0.5).
        GeometryUtils.CreateAABBFromPoints(rendererBounds, out min, out max);
        // Bundle幅の50%位置を求める
        return (max - min) / 2f;
    }

    /// <summary>
    /// 注視点から見た、距離と角度からカメラ座標とカメラの回転値を算出する
    /// </summary>
    /// <param name="Position">Position.</param>
    private static void CalculateTransform(Vector3 targetPoint, float yaw, float pitch, float distance, out Vector3 position, out Quaternion rotation)
    {
        // There is no roll; the camera sits distance units back along its own view direction, e.g.
        // pitch 22, yaw 0, distance 5 gives target + (0, 1.87, -4.64).
        rotation = Quaternion.Euler(pitch, yaw, 0.0f);
        position = targetPoint + (rotation * -Vector3.forward * distance);
    }

    private static IEnumerable<Renderer> GetRenderersInGameObject(GameObject go)
    {
        // Drops disabled renderers, renderers on objects with an exSprite or ParticleSystem
        // component, zero local scale and particle renderers. The result is a lazy query that
        // searches again on each enumeration.
        return go.GetComponentsInChildren<Renderer>()
                 .Where(r => r.enabled)
                 .Where(r => !r.gameObject.GetComponent<exSprite>())
                 .Where(r => !r.gameObject.GetComponent<ParticleSystem>())
                 .Where(r => r.transform.localScale != Vector3.zero)
                 .Where(r => !r.particleSystem);
    }

    /// <summary>
    /// 初期化処理
    /// </summary>	
    void Awake()
    {
        // Defaults load before the clamp below, so the clamp applies to the default pitch and
        // limits.
        RestoreToDefaultSettings();

        // The cache has to exist before any tween or UpdateDolly call reaches ComponentCache.
        _componentCache = new ComponentCache(gameObject);

        CachedTransform = transform;
        // CachedCamera has to be set before UpdateTransform, which reapplies the projection
        // through it.
        CachedCamera = camera;
        // ピッチ角度は初期化時に最大最小の角度に調整する
        this.Pitch = Mathf.Clamp(this.Pitch, this.MinPitch, this.MaxPitch);
        // 初期位置にセット
        UpdateTransform();
        // Starts with the portrait angle; OnOrientationChanged switches it when OrientationManager
        // reports a change.
        SetFOV(vFOV);
        // 画面回転時のコールバックを登録
        Singleton<OrientationManager>.I.OnChangedOrientation += OnOrientationChanged;
    }

    void SetFOV(float fov)
    {
        _fov = fov;
        UpdateFOVAndVerticalShift();
    }

    void Update()
    {
        // Reapplied every frame so VerticalShift changes take effect and any other projection
        // written to the camera is replaced.
        UpdateFOVAndVerticalShift();
    }
    void UpdateFOVAndVerticalShift()
    {
        // Resetting first makes the camera rebuild its projection from fieldOfView; once a custom
        // matrix has been assigned, fieldOfView alone would no longer change it.
        CachedCamera.ResetProjectionMatrix();
        CachedCamera.fieldOfView = _fov;
        var projectionMatrix = camera.projectionMatrix;
        // Element [1,2] shifts the projected image vertically in proportion to VerticalShift; 0
        // keeps the standard centred projection.
        projectionMatrix[1, 2] = VerticalShift;
        camera.projectionMatrix = projectionMatrix;
    }

    /// <summary>
    /// 画面表示方向が変わったらFOV値をそれにあったものに設定する
    /// </summary>
    /// <param name="orientation"></param>
    public void OnOrientationChanged(OrientationManager.Orientation orientation)
    {
        // Any orientation other than Portrait uses hFOV, computed from the Screen size at the
        // moment of the call.
        switch (orientation)
        {
            case OrientationManager.Orientation.Portrait:
                SetFOV(vFOV);
                break;
            default:
                SetFOV(hFOV);
                break;
        }
    }

    /// <summary>
    /// カメラのpositionとrotationを更新する
    /// </summary>
    public void UpdateTransform()
    {
        // Needed after every change to TargetPoint, Yaw, Pitch or Distance; those fields alone do
        // not move the camera.
        Vector3 position;
        Quaternion rotation;
        CalculateTransform(TargetPoint, Yaw, Pitch, Distance, out position, out rotation);
        this.CachedTransform.position = position;
        this.CachedTransform.rotation = rotation;
        UpdateFOVAndVerticalShift();
    }

    void OnDrawGizmos()
    {
        // Draws a small sphere at each stored gizmo point, only when the array is set.
        Gizmos.color = Color.yellow;
        var points = _gizmoPoints;
        if (points != null)
        {
            foreach (var point in points)
            {
                Gizmos.DrawWireSphere(point, 0.1f);
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        // Shows the arm from the focus point to where UpdateTransform would place the camera.
        Gizmos.color = Color.blue;
        Vector3 position;
        Quaternion rotation;
        CalculateTransform(TargetPoint, Yaw, Pitch, Distance, out position, out rotation);
        Gizmos.DrawLine(TargetPoint, position);
    }

    Vector3[] _gizmoPoints;
    Vector3 _gizmoMidpoint;
    Vector3 _gizmoSize;

    /// <summary>
    /// 指定した座標群の中点と高さBOXサイズ(幅)を求める
    /// （カメラがロックオン時に移動する座標を返す計算も兼ねる）
    /// </summary>
    /// <returns>The target point.</returns>
    /// <param name="targetPoints">Target point.</param>
    Vector3 CalculateTargetPoint(IEnumerable<Vector3> targetPoints)
    {
        // Works in the camera's current axes and viewport, so the result depends on its present
        // rotation and FOV; targetPoints has to be non-empty because First() throws otherwise.
        var right = CachedTransform.right;
        var up = CachedTransform.up;
        var forward = CachedTransform.forward;
        /**
         *   スクリーン
         * 
         * 左     右
         * ○ーーー○
         * ｜     ｜ ・・・ 画面全体の高さ: W
         * ●ーーー●
         * 下     上 
         * 
         * これらから4方向の正射影を求めて 
         * 
         * 左     右
         * +-------+
         * |  ⇒⇒⇒ |・・・ 左右正射影
         * |  ⇐⇐⇐ |
         * +-------+
         * 
         * +-------+
         * |  ⇓⇓⇓ |・・・ 上下正射影
         * |  ⇑⇑⇑ |
         * +-------+
         * 下     上 
         * 
         */
        var leftRay = CachedCamera.ViewportPointToRay(new Vector3(0.0f, 0.5f, 0.0f));
        var rightRay = CachedCamera.ViewportPointToRay(new Vector3(1.0f, 0.5f, 0.0f));
        var topRay = CachedCamera.ViewportPointToRay(new Vector3(0.5f, 1.0f, 0.0f));
        var bottomRay = CachedCamera.ViewportPointToRay(new Vector3(0.5f, 0.0f, 0.0f));
        // Each edge ray is turned 90 degrees about the camera's up or right axis, giving a
        // direction perpendicular to that ray in the horizontal or vertical plane.
        var normalLiR = Quaternion.AngleAxis(-90.0f, up) * leftRay.direction;
        var normalRiL = Quaternion.AngleAxis(90.0f, up) * rightRay.direction;
        var normalTiB = Quaternion.AngleAxis(-90.0f, right) * topRay.direction;
        var normalBiT = Quaternion.AngleAxis(90.0f, right) * bottomRay.direction;

        // The point with the largest dot product along a normal is the extreme point for that
        // edge; each of the four scans enumerates targetPoints again.
        var point1
            = targetPoints.Select(point => new { point, dot = Vector3.Dot(normalLiR, point) })
                          .OrderByDescending(point => point.dot)
                          .First();
        var point2
            = targetPoints.Select(point => new { point, dot = Vector3.Dot(normalRiL, point) })
                          .OrderByDescending(point => point.dot)
                          .First();
        var point3
            = targetPoints.Select(point => new { point, dot = Vector3.Dot(normalTiB, point) })
                          .OrderByDescending(point => point.dot)
                          .First();
        var point4
            = targetPoints.Select(point => new { point, dot = Vector3.Dot(normalBiT, point) })
                          .OrderByDescending(point => point.dot)
                          .First();
        Compared left, right2, top, bottom;
        left = new Compared();
        right2 = new Compared();
        // In the horizontal pair, the point with the larger dot becomes point1 and its own ray
        // becomes ray1; the vertical extremes are kept as point3 and point4.
        if (point1.dot > point2.dot)
        {
            left.point1 = point1.point;
            left.point2 = point2.point;
            left.point3 = point3.point;
            left.point4 = point4.point;
            left.normal1 = normalLiR;
            left.normal2 = normalRiL;
            left.ray1 = leftRay.direction;
            left.ray2 = rightRay.direction;
        }
        else
        {
            left.point1 = point2.point;
            left.point2 = point1.point;
            left.point3 = point3.point;
            left.point4 = point4.point;
            left.normal1 = normalRiL;
            left.normal2 = normalLiR;
            left.ray1 = rightRay.direction;
            left.ray2 = leftRay.direction;
        }
        // The vertical pair is ordered the same way and keeps the horizontal extremes as point3
        // and point4.
        if (point3.dot > point4.dot)
        {
            right2.point1 = point3.point;
            right2.point2 = point4.point;
            right2.point3 = point1.point;
            right2.point4 = point2.point;
            right2.normal1 = normalTiB;
            right2.normal2 = normalBiT;
            right2.ray1 = topRay.direction;
            right2.ray2 = bottomRay.direction;
        }
        else
        {
            right2.point1 = point4.point;
            right2.point2 = point3.point;
            right2.point3 = point1.point;
            right2.point4 = point2.point;
            right2.normal1 = normalBiT;
            right2.normal2 = normalTiB;
            right2.ray1 = bottomRay.direction;
            right2.ray2 = topRay.direction;
        }

        // Each axis forms a triangle: theta is the angle between the two edge rays, distance the
        // gap between the extremes, and phi the angle between that gap and the reversed first ray,
        // folded into 0..90 degrees. By the law of sines, result lies distance·sin(phi)/sin(theta)
        // back from point2 along the second ray, e.g. distance 2, phi 90°, theta 60° give 2.31.
        left.theta = Mathf.Deg2Rad * Vector3.Angle(left.ray1, left.ray2);
        left.distance = Vector3.Distance(left.point1, left.point2);
        left.phi = Mathf.Deg2Rad * Vector3.Angle(left.point2 - left.point1, -left.ray1);
        if (left.phi > Mathf.PI / 2f)
        {
            left.phi = (180 * Mathf.Deg2Rad) - left.phi;
        }
        left.result = left.point2 + (-left.ray2 * (left.distance * Mathf.Sin(left.phi) / Mathf.Sin(left.theta)));

        right2.theta = Mathf.Deg2Rad * Vector3.Angle(right2.ray1, right2.ray2);
        right2.distance = Vector3.Distance(right2.point1, right2.point2);
        right2.phi = Mathf.Deg2Rad * Vector3.Angle(right2.point2 - right2.point1, -right2.ray1);
        if (right2.phi > Mathf.PI / 2f)
        {
            right2.phi = (180 * Mathf.Deg2Rad) - right2.phi;
        }
        right2.result = right2.point2 + (-right2.ray2 * (right2.distance * Mathf.Sin(right2.phi) / Mathf.Sin(right2.theta)));

        // The candidate with the smaller forward component, lying further back along the view
        // direction, is chosen; its right and forward components are kept, and the up component
        // comes from the midpoint of the other axis's two extremes.
        if (Vector3.Dot(forward, left.result) < Vector3.Dot(forward, right2.result))
        {
            var result = Vector3.zero;
            var midRight = (left.point3 + left.point4) / 2f;
            var up1 = (right * Vector3.Dot(right, left.result));
            var up2 = (up * Vector3.Dot(up, midRight));
            result = forward * Vector3.Dot(forward, left.result);
            return up1 + up2 + result;
        }
        else
        {
            var result = Vector3.zero;
            var midRight = (right2.point3 + right2.point4) / 2f;
            var up1 = (right * Vector3.Dot(right, right2.result));
            var up2 = (up * Vector3.Dot(up, midRight));
            result = forward * Vector3.Dot(forward, right2.result);
            return up1 + up2 + result;
        }
    }

    /// <summary>
    /// Scratch record for one screen axis: the ordered pair of extremes with their edge rays, the
    /// other axis's extremes, the triangle angles and the candidate result.
    /// </summary>
    private struct Compared
    {
        public Vector3 point1;
        public Vector3 point2;
        public Vector3 normal1;
        public Vector3 normal2;
        public Vector3 ray1;
        public Vector3 ray2;
        public Vector3 point3;
        public Vector3 point4;
        public float theta;
        public float phi;
        public float distance;
        public Vector3 result;
    }

    /// <summary>
    /// カメラの移動先を変更する
    /// </summary>
    public void ChangeChaseTarget(Transform dollyTarget, Transform panTarget = null, Action onComplete = null, float dollyDuration = 0.75f)
    {
        // Alive characters of any side except the new dolly target; the pan heads for their middle
        // point, or for the world origin when none remain.
        var charaTargets = StageObjectUtils.Alive(Singleton<BattleManager>.I.GetCharacters(GetCharactersPlayerType.Any, GetCharactersTeamType.Any, GetCharactersLifeState.Any))
            .Where(c => c.CacheTrans != dollyTarget);
        var otherPositions = charaTargets.Select(c => c.CacheTrans.position).ToArray();
        var targetPoint = Vector3.zero;
        if (otherPositions.Any())
        {
            targetPoint = GeometryUtils.GetMiddlePoint(otherPositions);
        }

        // StartChasingFromDolly is evaluated as an argument, so the chase-dolly starts at once
        // with the current Distance. The outer callback goes to AIUtil.InvokeAfterCoroutine with
        // that dolly's wait and the inner one with the 0.5 s pan's wait. panTarget only decides
        // whether the pan runs; the pan aims at targetPoint.
        AIUtil.InvokeAfterCoroutine(this, () =>
        {
            if (panTarget != null && panTarget != dollyTarget)
            {
                AIUtil.InvokeAfterCoroutine(this, () =>
                {
                    if(onComplete != null)
                    {
                        onComplete();
                    }
                }, Pan(targetPoint, 0.5f));
            }
            else
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }, StartChasingFromDolly(dollyTarget, Distance, dollyDuration));
    }

    bool TryClampByMap(ref Vector3 pos)
    {
        // pos is passed by reference and may be changed by Stage; the return value picks the
        // branch UpdateDolly takes.
        return Singleton<Stage>.I.TryClampCameraPosition(ref pos);
    }
}
