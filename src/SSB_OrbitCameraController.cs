/*
 * Orbits the attached camera around a target transform that Awake creates at the world origin.
 * Init runs from both Start and OnEnable and seeds the distance and angles from the camera's
 * current pose. Awake runs before either, so the target already exists when Init runs. Each
 * LateUpdate does one of three things: it pans the target while Q and the left mouse button are
 * held, it rotates while only the left button is held, or it does neither. It then applies scroll
 * zoom and places the camera currentDistance behind the target along its forward axis.
 */
using UnityEngine;

/// <summary>SSB用カメラ.</summary>
[RequireComponent(typeof(Camera))]
public class SSB_OrbitCameraController : MonoBehaviour {

    /// <summary>被写体.</summary>
    private Transform target;
    /// <summary>_targetのオフセット.</summary>
    public Vector3 targetOffset;

    /// <summary>_target と _cameraTransform の距離.</summary>
    public float distance = 5.0f;

    /// <summary>
    /// These are accumulated yaw and pitch in degrees, fed to Quaternion.Euler when orbiting.
    /// </summary>
    private float xDeg = 0.0f;
    private float yDeg = 0.0f;
    private float currentDistance;
    private float desiredDistance;
    private Quaternion currentRotation;
    private Quaternion desiredRotation;
    private Quaternion rotation;
    private Vector3 position;

    public float	maxDistance = 20f;
    public float	minDistance = .6f;
    public float	xSpeed = 200f;
    public float	ySpeed = 200f;
    public int		yMinLimit = -80;
    public int		yMaxLimit = 80;
    public int		zoomRate = 40;
    public float	panSpeed = 0.3f;
    /// <summary>補間の速さ.</summary>
    public float	Dampening = 5f;

    /// <summary>「Q」キー押下中のドラッグ開始座標（1フレーム前）.</summary>
    private Vector3 prevFrameMousePos;

    /// <summary>ドラッグ中か.</summary>
    private bool isDragging = false;

    private void Awake()
    {
        // target用GameObject
        GameObject go = new GameObject("OrbitCamera_Target");
        go.transform.position = Vector3.zero;
        this.target = go.transform;
    }

    void Start()
    {
        this.Init();
    }

    void OnEnable()
    {
        this.Init();
    }

    /// <summary>初期化.</summary>
    public void Init()
    {
        // カメラと target 間の距離を計算
        distance = Vector3.Distance(transform.position, this.target.position);

        currentDistance = distance;
        desiredDistance = distance;

        position = transform.position;
        rotation = transform.rotation;
        currentRotation = transform.rotation;
        desiredRotation = transform.rotation;

        // Vector3.Angle is unsigned, from 0 to 180, so these seeds carry no turn direction.
        xDeg = Vector3.Angle(Vector3.right, transform.right);
        yDeg = Vector3.Angle(Vector3.up, transform.up);
    }

    /// <summary>ターゲット座標をマウスドラッグで操作.</summary>
    void LateUpdate()
    {
        // While Q is held, the pan branch runs and orbit rotation is skipped.
        if (Input.GetKey(KeyCode.Q)) //「Q」キーを押下
        {
            if (Input.GetMouseButtonDown(0))
            {
                this.prevFrameMousePos = Input.mousePosition;
                this.isDragging = true;
            }
            else if (Input.GetMouseButton(0))
            {
                // This is the 2D mouse movement in pixels since the last frame, with z zeroed.
                float distance = (Vector3Utils.ZReplacedBy(Input.mousePosition, 0f) - Vector3Utils.ZReplacedBy(prevFrameMousePos, 0f)).magnitude; //前フレームからの距離（2D）
                // The clamp keeps the divisor at 0.1 or more, so a still mouse gives a zero vector
                // instead of a division by zero.
                Vector3 vec = (Vector3Utils.ZReplacedBy(Input.mousePosition, 0f) - Vector3Utils.ZReplacedBy(prevFrameMousePos, 0f)) / Mathf.Clamp(distance, 0.1f, float.PositiveInfinity); //正規化したベクトル（2D）
                // The result is the reversed mouse delta at its pixel length. Example: a move of
                // (3,4) gives distance 5 and vec (-3,-4,0).
                vec = vec.normalized * -distance; //target座標のスケールに適応

                // TransformDirection turns screen x and y into the camera's world right and up
                // axes.
                Vector3 destination = this.target.position + this.camera.transform.TransformDirection(vec); //カメラのX平面＋targetのY平面上の移動ベクトル
                // Only a small fraction of the step is applied per frame. At 60 fps with Dampening
                // 5, the factor is about 0.0083.
                this.target.position = Vector3.Lerp(this.target.position, destination, Time.deltaTime * Dampening * 0.1f);

                this.prevFrameMousePos = Input.mousePosition;
            }
        }
        else if (this.isDragging)
        {
            // Releasing Q or the mouse button clears the drag. While isDragging is set, the orbit
            // branch below is skipped.
            if (Input.GetKeyUp(KeyCode.Q) || Input.GetMouseButtonUp(0))
            {
                this.isDragging = false;
            }
        }
        else if (Input.GetMouseButton(0))
        {
            // With xSpeed 200, an axis value of 1 adds 4 degrees of yaw.
            this.xDeg += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
            this.yDeg -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;
            this.yDeg = ClampAngle(yDeg, yMinLimit, yMaxLimit);

            desiredRotation = Quaternion.Euler(yDeg, xDeg, 0);
            currentRotation = transform.rotation;

            // The rotation eases toward the target angles. The next line then strips pitch and
            // roll, so the clamped yDeg never shows in the final pose.
            rotation = Quaternion.Lerp(currentRotation, desiredRotation, Time.deltaTime * Dampening);
            transform.rotation = rotation;

            // Y 軸回転のみ残す
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
        }

        // The zoom step scales with the current distance. Example: scroll 0.1, deltaTime 0.016,
        // zoomRate 40 and distance 5 give a step of 0.32.
        desiredDistance -= Input.GetAxis("Mouse ScrollWheel") * Time.deltaTime * zoomRate * Mathf.Abs(desiredDistance);
        desiredDistance = Mathf.Clamp(desiredDistance, this.minDistance, this.maxDistance);
        currentDistance = Mathf.Lerp(currentDistance, desiredDistance, Time.deltaTime * Dampening);
        // The offset is subtracted together with the orbit vector, so a positive offset moves the
        // camera toward negative axes.
        position = this.target.position - (transform.rotation * Vector3.forward * currentDistance + targetOffset);
        transform.position = position;
    }

    /// <summary>Clamps the angle.</summary>
    static float ClampAngle(float angle, float min, float max)
    {
        // Only one 360-degree wrap is applied in each direction before clamping. For example, 370
        // becomes 10 and then gets clamped.
        if (angle < -360)
        {
            angle += 360;
        }
        if (angle > 360)
        {
            angle -= 360;
        }
        return Mathf.Clamp(angle, min, max);
    }
}
