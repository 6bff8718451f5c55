/*
 * Moves a GUI object by drag deltas or by tweens, and can clamp it so an object of ObjectSize
 * stays within the GUI camera view. Reset saves the start position and takes half the difference
 * between the object size and the camera size as the allowed range. Drag clamps only when
 * IsCameraClamp is set. MoveAuto always clamps, and both use the offset for the current
 * orientation. m_IsMoving ignores drags while a MoveAuto tween runs.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class EX2D_Draggable : MonoBehaviour
{
    [SerializeField]
    private Vector3 m_OffsetPortlait;
    public Vector3 OffsetPortlait
    {
        get {return m_OffsetPortlait;}
        set {m_OffsetPortlait = value;}
    }
    
    [SerializeField]
    private Vector3 m_OffsetLandscape;
    public Vector3 OffsetLandscape
    {
        get {return m_OffsetLandscape;}
        set {m_OffsetLandscape = value;}
    }
    
    /// <summary>
    /// When true, drags move along one axis only: vertically in landscape, horizontally in
    /// portrait.
    /// </summary>
    [SerializeField]
    private bool m_IsLockP2L = true;
    
    public bool IsCameraClamp = false;
    
    /// <summary>
    /// A zero size is replaced by the collider's bounds size in Reset.
    /// </summary>
    public Vector2 ObjectSize;
    
    private Vector3 m_InitPosition;
    
    private Vector3 m_RangeSize;
    
    private bool m_IsMoving = false;
    
    // Use this for initialization
    void Start ()
    {
        this.Reset();
    }
    
    // 初期化
    public void Reset()
    {
        if(this.ObjectSize == Vector2.zero) this.ObjectSize = this.collider.bounds.size;
        this.m_InitPosition = this.transform.localPosition;
        // orthographicSize is half the view height. With 480 and aspect 0.5625 the view is 540 x
        // 960, so ObjectSize (1080, 960) gives a range of (270, 0).
        float cameraHeight = Singleton<GUIManager>.I.GUICamera.orthographicSize * 2;
        float cameraWidth = cameraHeight * Singleton<GUIManager>.I.GUICamera.aspect;
        Vector2 camearaSize = new Vector2(cameraWidth, cameraHeight);
        this.m_RangeSize = this.ObjectSize - camearaSize;
        this.m_RangeSize *= 0.5f;
    }
    
    // 画面が回転した時に呼ばれる
    public void OrinetationChange(OrientationManager.Orientation orientation)
    {
        // Reset overwrites m_InitPosition with the current position, so the saved start is put
        // back after the range is recomputed for the new camera shape.
        Vector3 initPosition = this.m_InitPosition;
        this.Reset();
        this.m_InitPosition = initPosition;
        // Outside play mode only the range is updated; no tween is started.
        if(UnityEngine.Application.isPlaying)
        {
            this.MoveAuto(this.m_InitPosition, 0f);
        }
    }
    
    // ドラッグで移動させる
    public void Drag(Vector3 deltaPosition)
    {
        if(this.m_IsMoving) return;
        
        if(this.m_IsLockP2L)
        {
            if(Singleton<OrientationManager>.I.CurrentMode == OrientationManager.Orientation.LANDSCAPE)
            {
                deltaPosition.x = 0;
            }
            else if(Singleton<OrientationManager>.I.CurrentMode == OrientationManager.Orientation.PORTRAIT)
            {
                deltaPosition.y = 0;
            }
        }
        Vector3 targetPosition = this.transform.localPosition + deltaPosition;
        if(this.IsCameraClamp)
        {
            targetPosition = this.ClampPosition(targetPosition);
        }
        
        this.transform.localPosition = targetPosition;
    }
    
    // 位置にクランプ処理を当てる
    private Vector3 ClampPosition(Vector3 p)
    {
        // The x range is symmetric. For y the lower bound simplifies to -range.y: with range.y 100
        // and offset.y 20, y is clamped to [-100, 120]. z is always set to offset.z.
        Vector3 offset =  Singleton<OrientationManager>.I.CurrentMode != OrientationManager.Orientation.PORTRAIT ? this.m_OffsetLandscape : this.m_OffsetPortlait ;
        p.x = Mathf.Clamp(p.x, (this.m_RangeSize.x + offset.x) * -1f, this.m_RangeSize.x + offset.x);
        p.y = Mathf.Clamp(p.y, (this.m_RangeSize.y + offset.y) * -1f + offset.y, this.m_RangeSize.y + offset.y);
		p.z = offset.z;
        return p;
    }
    
    public void MoveAuto(Vector3 target, float time=0.5f, iTween.EaseType easeType=iTween.EaseType.linear)
    {
        target = this.ClampPosition(target);
        // The flag stays set until the tween's oncomplete runs.
        this.m_IsMoving = true;
        iTween.ValueTo(this.gameObject, iTween.Hash(
            "from",         this.transform.localPosition,
            "time",         time,
            "to",           target,
            "easetype",     easeType,
            "onupdate",     (System.Action<Vector3>)((p) => {
                this.transform.localPosition = p;
            }),
            "oncomplete",      (System.Action<Vector3>)((p) => {
                this.m_IsMoving = false;
            })
        ));
    }
}
