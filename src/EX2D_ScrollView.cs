using UnityEngine;
using System;
using System.Collections.Generic;

public enum EX2D_ScrollView_ScrollType
{
	Bounce = 0,
	Paging,
    Bounce_Paging
}

public enum EX2D_ScrollView_Direction
{
	Horizontal = 0,
	Vertical
}

public delegate void EX2D_ScrollView_PageScrolled(EX2D_ScrollView aScrollView, int aPageIndex);

[RequireComponent(typeof(EX2D_ScrollView_Helper))]
[RequireComponent(typeof(BoxCollider))]
public class EX2D_ScrollView : MonoBehaviour {
	/// <summary>
	/// Serves two roles: it is the Lerp rate in LateUpdate (at 60 fps, 0.0167 * 5 ≈ 0.083 of the
	/// remaining distance per frame), and it is the dead zone below which each velocity component
	/// is zeroed.
	/// </summary>
	private const float BounceSpeed = 5f;
	
	private const float _sleepMagnitude = 0.05f;

	/// <summary>
	/// Applied to the velocity once per released frame during inertia. After 10 frames the velocity
	/// is 0.94^10 ≈ 0.54 of its starting value.
	/// </summary>
	private const float SCROLL_FRICTION = 0.94f;

	public EX2D_ScrollView_Direction direction;

	public EX2D_ScrollView_ScrollType ScrollType;

	public int CurrentPage;

	public int MaxPage;

	private float _scrollEnableThreshold = 4f;

	private Vector2 _scrollViewSize;

	private Vector2 m_ScrollContentSize;

	public EX2D_ScrollView_PageScrolled CallBackPageScrolled;

	private EX2D_ScrollView_Helper m_helper;

	private GameObject mEmptyGameObject;

	private Transform mLocatorTransform;

	public Vector3 mTouchStartPosition;

	private Vector3 m_DeltaPosition;

	public bool mIsMovePage;

	/// <summary>
	/// A value of -1 means no page target is pending. NextPage, PrevPage and the paging lerp in
	/// LateUpdate all branch on this sentinel.
	/// </summary>
	public int mTargetPage = -1;

	public EX2D_GUIController Panel;

	public float ScrollViewContentZ;

	public float ScrollViewContentScale = 1f;

	#region Paging

	private System.Action m_CallbackPrevPage;

	private System.Action m_CallbackNextPage;

	#endregion

	private Vector3 m_LastFrameLocatorPos;

	private Vector3 m_CurrentLocatorVelocity;

	private Vector3 m_LocatorPosTouchStart;

	private bool m_BeingMoved;
	
	
	public event Action<EX2D_ScrollView> ScrollViewTransformModified;
	
	public Vector2 ScrollViewSize {
		get { 
			return _scrollViewSize;	
		}
		
		// While the component is disabled, LateUpdate does not run, so a size change made here
		// would otherwise never raise ScrollViewTransformModified.
		set {
			_scrollViewSize = value;
			
			if (enabled == false) {
				CheckIsTransformUpdated();	
			}
		}
	}
	
	public Vector2 ScrollContentSize {
		get {
			return m_ScrollContentSize;
		}
		
		set {
			m_ScrollContentSize = value;		
		}
	}
	
	/// <summary>
	/// Scales the base value by screen size against a reference of 800 px height (vertical) or 480
	/// px width (horizontal). For example, a horizontal view on a 960 px wide screen gives 0.05 * 2
	/// = 0.1.
	/// </summary>
	private float SleepMagni {
		get { 
			return _sleepMagnitude * (direction == EX2D_ScrollView_Direction.Vertical ? Screen.height / 800f : Screen.width / 480f);			 
		} 
	}

	/// <summary>
	/// The minimum drag delta needed before scrolling starts, scaled like SleepMagni. For example,
	/// a vertical view on a 1600 px tall screen gives 4 * 2 = 8.
	/// </summary>
	public float ScrollEnableThreshold {
		get { 
			return _scrollEnableThreshold * (direction == EX2D_ScrollView_Direction.Vertical ? Screen.height / 800f : Screen.width / 480f);			
		}
	}
	
	// get component helper.
	public EX2D_ScrollView_Helper Helper {
		get {
			if (m_helper == null) {
				m_helper = GetComponent<EX2D_ScrollView_Helper>();
			}
			return m_helper;
		}
	}

	public Transform LocatorTransform {
		get {
			return mLocatorTransform;
		}
	}
	
	public void OnDrawGizmos() {
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(transform.position, Vector2.Scale(ScrollViewSize, transform.lossyScale));

		if (Application.isPlaying == true) {
			return;
		}
	}
	
	/// <summary>
	/// Walks up the parent chain recursively and binds the first EX2D_GUIController it finds. If no
	/// ancestor has one, Panel stays null.
	/// </summary>
	void findParentAndBind(Transform transform) {
		if (transform.parent == null) return;

		if(transform.parent.GetComponent<EX2D_GUIController>() != null) {
			Panel = transform.parent.GetComponent<EX2D_GUIController>();
		}
		else {
			findParentAndBind(transform.parent);
		}
	}
	
	public void Start() {
		if (Panel == null) {
			findParentAndBind(transform);
		}
		AddLocatorTransform();
	}
	
	public void ResetScrollPos() {
		if (mLocatorTransform != null) {
			mLocatorTransform.transform.localPosition = Vector3.zero;	
		}
		ResetScrollingStates();
		Helper.OnScrollPosReseted();
	}
	
	/// <summary>
	/// Creates the "ScrollViewContent" child that all content is parented to. Scrolling moves only
	/// this locator, never this object. It is placed at ScrollViewContentZ and given
	/// ScrollViewContentScale.
	/// </summary>
	void AddLocatorTransform() {
		if (mLocatorTransform == null) {
			GameObject aEmptyGo = new GameObject();
			mLocatorTransform = aEmptyGo.transform;
			
			List<MonoBehaviour> aMonoBehaviourList = new List<MonoBehaviour>(mLocatorTransform.GetComponentsInChildren<MonoBehaviour>());
			aMonoBehaviourList.ForEach(delegate(MonoBehaviour aMonoBehaviour) {
				Destroy(aMonoBehaviour);
			});
			
			mLocatorTransform.name = "ScrollViewContent";
			mLocatorTransform.transform.parent = transform;
			mLocatorTransform.transform.localPosition = new Vector3(0, 0, ScrollViewContentZ);
			mLocatorTransform.transform.localScale = new Vector3(ScrollViewContentScale, ScrollViewContentScale, 1f);
		}
	}
	
	public void SetScrollPositionWithTween(float position, float duration, Action onTweenFinished)
	{
		// Turns off bounce writes and inertia in LateUpdate so they do not fight the tween.
		enableAcceleration = false;
		
		float x = 0, y = 0;
		
		x = LocatorTransform.localPosition.x;
		y = LocatorTransform.localPosition.y;
		if (direction == EX2D_ScrollView_Direction.Vertical) {
			y = position;
		} else {
			x = position;
		}
		
		// Replaced with a no-op so the oncomplete lambda can call it unconditionally.
		if (onTweenFinished == null) {
			onTweenFinished = delegate(){};
		}
		iTween.MoveTo(LocatorTransform.gameObject, iTween.Hash("x", x, "y", y, "time", duration,  "islocal", true, "easetype", iTween.EaseType.easeOutExpo, "looptype", iTween.LoopType.none, "oncomplete", (Action)delegate(){
            // Resyncing the last-frame position and zeroing the velocity stops the tween's final
            // jump from being read as a fling on the next frame.
            enableAcceleration = true;
            m_CurrentLocatorVelocity = Vector3.zero;
            m_LastFrameLocatorPos = LocatorTransform.localPosition;
            onTweenFinished();
        }));
	}
	
	/// <summary>
	/// Calls AddLocatorTransform first, which lets content be added before Start has run. The
	/// child's local scale is reset to one, so it inherits only the locator's scale.
	/// </summary>
	public void Add(GameObject aGO) {
		AddLocatorTransform();
		
		aGO.transform.parent = mLocatorTransform;
		aGO.transform.localScale = Vector3.one;
	}
	
	public void SetScrollOffset(Vector2 aScrollOffset) {}
	
	public float GetScrollPosition() {
		// Always reads the y axis, whatever the direction. For example, y = 250 with a content
		// height of 1000 returns 0.25.
		return mLocatorTransform.transform.localPosition.y / ScrollContentSize.y;
	}
	
	/// <summary>
	/// Jumps to the page immediately, with no animation. Horizontal pages run in negative x, so
	/// page 2 at width 480 puts x at -960. Vertical pages run in positive y. Zeroing the velocity
	/// and syncing the last-frame position prevents any inertia from following the jump.
	/// </summary>
	public void SetPageIndex(int iPageIndex) {
		Vector3 pos = mLocatorTransform.transform.localPosition;
		
		Vector3 targetPostionVector = pos;
		if (direction == EX2D_ScrollView_Direction.Horizontal) {
			targetPostionVector.x = (iPageIndex * ScrollViewSize.x) * -1;
		} 
		else {
			targetPostionVector.y = iPageIndex * ScrollViewSize.y;
		}
		
		mTargetPage = iPageIndex;
		mLocatorTransform.transform.localPosition = targetPostionVector;
		m_LastFrameLocatorPos = targetPostionVector;
		m_CurrentLocatorVelocity = Vector3.zero;
		
		
		CurrentPage = iPageIndex;
		
		if (CallBackPageScrolled != null) {
				CallBackPageScrolled(this, CurrentPage);
		}
	}
	
	/// <summary>
	/// Only records the target. The motion happens over later frames in LateUpdate's paging lerp.
	/// The callback fires now, at the start of the move rather than on arrival, and the index is
	/// not clamped here.
	/// </summary>
	public void MoveToPage(int iPageIndex) {
			mTargetPage = iPageIndex;
			mIsMovePage = true;	
			if (CallBackPageScrolled != null) {
				CallBackPageScrolled(this, iPageIndex);	
			}
	}
	
	public void NextPage()
	{
		int newTargetPage = 0;
                
		// Chains from a pending target, so repeated calls advance several pages. For example, with
		// MaxPage 3 and a target of 2, the result 3 is clamped back to 2.
		if (mTargetPage > -1) {
			newTargetPage = mTargetPage + 1;
		} else {
			newTargetPage = CurrentPage + 1;
		}
			
		newTargetPage = Mathf.Clamp(newTargetPage, 0, MaxPage - 1);
		MoveToPage(newTargetPage);
	}

	public void PrevPage()
	{
		int newTargetPage = 0;

		if (mTargetPage > -1) {
			newTargetPage = mTargetPage - 1;
		} else {
			newTargetPage = CurrentPage - 1;
		}

		newTargetPage = Mathf.Clamp(newTargetPage, 0, MaxPage - 1);
		MoveToPage(newTargetPage);
	}
	
	public void Scroll(Vector3 inputPosition, Vector3 deltaPosition) {
        // Before movement begins, the larger ScrollEnableThreshold must be exceeded. Once
        // dragging, the small SleepMagni is enough, so slow drags keep moving.
        float checkMagnitude = m_BeingMoved ? SleepMagni : ScrollEnableThreshold;
		if (direction == EX2D_ScrollView_Direction.Horizontal) {
			if (Mathf.Abs(deltaPosition.x) < checkMagnitude) {
				return;
			}
        }
		else if (Mathf.Abs(deltaPosition.y) < checkMagnitude) {
			return;
        }
		
		if (!IsScrolling())
		{
			// Only a drag that begins over this view or one of its descendants starts a scroll.
			// The ray is cast through the GUI camera on Panel's layer mask, up to 3000 units, so
			// Panel must be bound here.
			Ray aRay = GetGUICamera().ScreenPointToRay(inputPosition);
			RaycastHit aHitInfo;

			if (Physics.Raycast(aRay, out aHitInfo, 3000, Panel.GUILayerMask.value))
			{
				if (aHitInfo.collider.transform != transform && !aHitInfo.collider.transform.IsChildOf(transform))
                {
					return;
				}
			}
			else
			{
				return;
			}
		}

		if (direction == EX2D_ScrollView_Direction.Horizontal)
		{
			// Translate defaults to the locator's own space. m_BeingMoved then stays true until a
			// TouchPhase.Ended is handled in LateUpdate.
			mLocatorTransform.transform.Translate(Vector3Utils.MergeX(Vector3.zero, deltaPosition.x));
		}
		else
		{
			mLocatorTransform.transform.Translate(Vector3Utils.MergeY(Vector3.zero, deltaPosition.y));
		}
        m_BeingMoved = true;
	}
	
	public bool IsScrolling()
    {
        if (m_BeingMoved)
            return true;

		float velocity = 0.0f;
		if (direction == EX2D_ScrollView_Direction.Horizontal)
			velocity = m_CurrentLocatorVelocity.x;
		else
			velocity = m_CurrentLocatorVelocity.y;

		float baseLength = 450.0f;
		// Portrait uses an 800 reference width and landscape uses 450. For example, a 1080 px
		// portrait width gives a sensitivity of max(1.35, 1) * 10 = 13.5.
		baseLength = (Singleton<OrientationManager>.I.CurrentMode == OrientationManager.Orientation.PORTRAIT) ? 800.0f : 450.0f;

		// Divide velocity to equalize all orientation because tablet has smaller screen so it move a lot faster.
		float sensitivity = Mathf.Max(Screen.width / baseLength, 1) * 10;
		// The epsilon threshold is tiny, so any non-zero axis velocity counts as scrolling.
		// LateUpdate has already zeroed components below BounceSpeed.
		return Mathf.Abs(velocity / sensitivity)> (float.Epsilon * sensitivity * 10);
	}
	
	private Vector2 previousSize;
	
	private Vector3 previousPosition;
	
	/// <summary>
	/// Compares against the snapshot taken on the previous call, then refreshes that snapshot. The
	/// very first call compares against zero defaults.
	/// </summary>
	public void CheckIsTransformUpdated()
	{
		bool isChangedSize = ScrollViewSize != previousSize;
		bool isChangedPosition = transform.position != previousPosition;
		
		if (isChangedSize || isChangedPosition) {
			if (ScrollViewTransformModified != null)			
				ScrollViewTransformModified(this);
		}
		
		previousSize = ScrollViewSize;
		previousPosition = transform.position;
	}
	
	void OnEnable()
	{
		CheckIsTransformUpdated();
		// Clears any leftover velocity and drag flag so a re-enabled view does not resume an old
		// fling.
		ResetScrollingStates();
	}
	
	void OnDisable()
	{
		ResetScrollingStates();
	}
	
	void ResetScrollingStates()
	{
		m_CurrentLocatorVelocity = Vector3.zero;
        if (mLocatorTransform != null)
            m_LastFrameLocatorPos = mLocatorTransform.transform.localPosition;
		wasScrollingInPreviousFrame = false;
        m_BeingMoved = false;
		enableAcceleration = true;
	}
	
	void SetAllButtonsSoundEnable(bool enable)
	{
		Helper.SetButtonsSoundEnable(enable);
	}
	
	bool wasScrollingInPreviousFrame = false;
	/// <summary>
	/// Mutes button sounds on the frame scrolling starts and restores them on the frame it stops.
	/// Only these transitions call the helper, not every frame.
	/// </summary>
	void Update()
	{
		bool isScrolling = IsScrolling();
		
		if (wasScrollingInPreviousFrame == false && isScrolling == true)
		{
			SetAllButtonsSoundEnable(false);
		}
		
		else if (wasScrollingInPreviousFrame == true && isScrolling == false)
		{
			SetAllButtonsSoundEnable(true);
		}
		wasScrollingInPreviousFrame = isScrolling;
	}
	
	TouchPhase m_LastPhase = TouchPhase.Ended;
	
	public void LateUpdate()
	{
		CheckIsTransformUpdated();
		
		var aPhase = TouchPhase.Stationary;
		bool aTouch = false;
		bool aTweenMove = false;
		
		// Touch input takes priority over the mouse. If nothing is pressed, aPhase stays
		// Stationary, which the idle bounce and paging logic below treat as "no input".
		if(Input.touchCount > 0)
		{
			aPhase = Input.GetTouch(0).phase;
			// A finger pausing mid-drag is kept as Moved, so snapping and bouncing do not start
			// until the finger is released.
			if (aPhase == TouchPhase.Stationary && m_LastPhase == TouchPhase.Moved) aPhase = TouchPhase.Moved;
        	aTouch = aPhase != TouchPhase.Ended;
		}
		else if (Input.GetMouseButtonDown (0))
		{
			aPhase = TouchPhase.Began;
			aTouch = true;
		}
		else if (Input.GetMouseButtonUp (0))
		{
			aPhase = TouchPhase.Ended;
			SetAllButtonsSoundEnable(true);
			aTouch = false;
		}
		else if (Input.GetMouseButton (0))
		{
			aPhase = TouchPhase.Moved;
			aTouch = true;
		}
		
		// On release in Paging mode, snaps to the nearest page. For example, at width 480 and x =
		// -700, -700/480 ≈ -1.46 rounds to -1, giving page 1, which is then clamped to the range
		// 0..MaxPage-1.
		if (aPhase == TouchPhase.Ended && !mIsMovePage && ScrollType == EX2D_ScrollView_ScrollType.Paging)
		{
			Vector3 currentPos = mLocatorTransform.transform.localPosition;
			
			if (direction == EX2D_ScrollView_Direction.Horizontal) {
				int currentPageRound = Mathf.RoundToInt(currentPos.x / ScrollViewSize.x);
				mTargetPage = currentPageRound * -1;
			}
			else {
				int currentPageRound = Mathf.RoundToInt(currentPos.y / ScrollViewSize.y);
				mTargetPage = currentPageRound;
			}
			
			mTargetPage = Mathf.Clamp(mTargetPage, 0, MaxPage - 1);
			
			CurrentPage = mTargetPage;
			if (CallBackPageScrolled != null) {
				CallBackPageScrolled(this, CurrentPage);
			}
		}
		
		if (aPhase == TouchPhase.Stationary || mIsMovePage) {
			if (ScrollType == EX2D_ScrollView_ScrollType.Paging) {
				if (mTargetPage != -1) {
					Vector3 old = mLocatorTransform.transform.localPosition;
					Vector3 targetPostionVector = old;
					if (direction == EX2D_ScrollView_Direction.Horizontal) {
						targetPostionVector.x = (mTargetPage * ScrollViewSize.x) * -1;
					} else {
						targetPostionVector.y = mTargetPage * ScrollViewSize.y;
					}
					// Moves a deltaTime * 5 fraction of the remaining gap each frame. The move is
					// finished once a step falls below the length of Vector3.one (√3) times
					// SleepMagni, and the target then resets to -1.
					Vector3 newPos = Vector3.Lerp(old, targetPostionVector, Time.deltaTime * BounceSpeed);
					mLocatorTransform.transform.localPosition = newPos;
					Vector3 distance = (newPos - old);
					if (distance.magnitude < Vector3.one.magnitude * SleepMagni) {
						//finish
						CurrentPage = mTargetPage;
						mTargetPage = -1;
						mIsMovePage = false;
					}
				} else {
					mLocatorTransform.Translate(m_DeltaPosition);	
				}
			} else if (ScrollType == EX2D_ScrollView_ScrollType.Bounce ||
					   ScrollType == EX2D_ScrollView_ScrollType.Bounce_Paging) {
				Vector3 old = mLocatorTransform.transform.localPosition;
				Vector3 targetPostionVector = old;
				if (direction == EX2D_ScrollView_Direction.Horizontal) {
					// Horizontal content spans from x = 0 down to view minus content. For example,
					// with a view of 480 and content of 1200 the minimum is -720. At x = -800,
					// -800 + 1200 = 400 ≤ 480, so the target becomes -720.
					if (ScrollViewSize.x >= ScrollContentSize.x || mLocatorTransform.transform.localPosition.x >= 0) {
						targetPostionVector.x = 0;
					} else if (mLocatorTransform.transform.localPosition.x + ScrollContentSize.x <= ScrollViewSize.x) {
						targetPostionVector.x = ScrollViewSize.x - ScrollContentSize.x;
					} else {
						targetPostionVector += Vector3Utils.MergeX(Vector3.zero, m_DeltaPosition.x);
					}
				} else {
					// Vertical content spans from y = 0 up to content minus view. For example,
					// with a view of 800 and content of 2000 the maximum is 1200. At y = 1300,
					// 1300 - 2000 = -700 ≥ -800, so the target becomes 1200.
					if (ScrollViewSize.y >= ScrollContentSize.y || mLocatorTransform.transform.localPosition.y <= 0) {
						targetPostionVector.y = 0;
					} else if (mLocatorTransform.transform.localPosition.y - ScrollContentSize.y >= -ScrollViewSize.y) {
						targetPostionVector.y = -ScrollViewSize.y + ScrollContentSize.y;
					} else {
						targetPostionVector += Vector3Utils.MergeY(Vector3.zero, m_DeltaPosition.y);
					}
				}
				Vector3 newPos = Vector3.Lerp(old, targetPostionVector, Time.deltaTime * BounceSpeed);
				// While the bounce is still taking steps of at least SleepMagni, this blocks the
				// inertia step below, so the two never move the locator in the same frame.
				aTweenMove = (newPos - old).magnitude >= SleepMagni;
				
				if(!aTweenMove)
					mIsMovePage = false;
	
				if (enableAcceleration)
					mLocatorTransform.transform.localPosition = newPos;
			}
		}

		// Inertia only runs while there is no touch, no active bounce and no tween. The friction
		// is applied first, then the position advances by velocity * deltaTime.
		if (!aTouch && !aTweenMove && enableAcceleration) {
			m_CurrentLocatorVelocity *= SCROLL_FRICTION;
            var aMoveDelta = m_CurrentLocatorVelocity*Time.deltaTime;
			if (direction == EX2D_ScrollView_Direction.Horizontal)
			{
				mLocatorTransform.transform.localPosition += Vector3Utils.MergeX(Vector3.zero, aMoveDelta.x);
			}
			else 
			{
				mLocatorTransform.transform.localPosition += Vector3Utils.MergeY(Vector3.zero, aMoveDelta.y);
			}
		}
		
		switch (aPhase) {
		case TouchPhase.Began:
			m_LocatorPosTouchStart = mLocatorTransform.transform.localPosition;
			break;
		case TouchPhase.Ended:
			// Clearing m_BeingMoved here is what lets IsScrolling fall back to the velocity test,
			// and makes Scroll use the larger threshold again.
			m_LocatorPosTouchStart = Vector3.zero;
			m_BeingMoved = false;
			break;
		}
			
		m_LastPhase = aPhase;
		
		// calc used to project panel movement
		m_CurrentLocatorVelocity = Time.deltaTime > 0f ? (mLocatorTransform.transform.localPosition - m_LastFrameLocatorPos) / Time.deltaTime : Vector3.zero;
		m_LastFrameLocatorPos = mLocatorTransform.transform.localPosition;
		
		// Components with a magnitude under BounceSpeed (5 units/s) are snapped to zero, so slow
		// residual motion ends inertia outright.
		if (m_CurrentLocatorVelocity.x != 0f) {
			if (m_CurrentLocatorVelocity.x < BounceSpeed &&
				m_CurrentLocatorVelocity.x > -BounceSpeed) {
				m_CurrentLocatorVelocity.x = 0;
			}
		}
		
		if (m_CurrentLocatorVelocity.y != 0) {
			if (m_CurrentLocatorVelocity.y < BounceSpeed &&
				m_CurrentLocatorVelocity.y > -BounceSpeed) {
				m_CurrentLocatorVelocity.y = 0;
			}
		}
	}
	
	/// <summary>
	/// Prefers the bound Panel's camera and falls back to the GUIManager singleton when no Panel
	/// was found.
	/// </summary>
	public Camera GetGUICamera()
	{
		if(null != Panel)
			return Panel.GUICamera;

		return Singleton<GUIManager>.I.GUICamera;
	}
	
	public Action CallbackPrevPaging
	{
		get
		{
			return m_CallbackPrevPage;
		}
		set
		{
			m_CallbackPrevPage = value;
		}
	}
	
	public Action CallbackNextPaging
	{
		get
		{
			return m_CallbackNextPage;
		}
		set
		{
			m_CallbackNextPage = value;
		}
	}
	
	[SerializeField]
	private float m_PagingLimit = 30.0f;
	public float PagingLimit
	{
		get { return m_PagingLimit; }
		set { m_PagingLimit = value;}
	}
    /// <summary>
    /// Set false only by SetScrollPositionWithTween and restored by its completion callback or by
    /// ResetScrollingStates. While false, LateUpdate skips both the bounce write and the inertia
    /// step.
    /// </summary>
    private bool enableAcceleration = true;
}
