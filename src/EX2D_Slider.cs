/*
 * Drives a horizontal slider between two transforms. Touch input becomes a 0..1 ratio along the
 * track, then a value between minValue and maxValue. The value optionally snaps to multiples of
 * interval and is reported through ValueUpdated. UpdateViews turns the value back into a ratio to
 * place the knob and size the filled and empty background sprites on either side of it.
 */
using UnityEngine;

public class EX2D_Slider : MonoBehaviour
{
	[SerializeField]
	private Vector2 touchAreaSize = Vector2.zero;
	
	[SerializeField]
	private float knobZ = -1f;
	
	[SerializeField]
	private float knobWidth = 10f;
	
	[SerializeField]
	private float dragThreshold = 0.3f;
	
	[SerializeField]
	private GameObject slidingKnob;
	
	[SerializeField]
	private exSpriteBorder slideBgFilled;
	
	[SerializeField]
	private exSpriteBorder slideBgEmpty;
	
	[SerializeField]
	private Transform startPoint;
	
	[SerializeField]
	private Transform endPoint;
	
	[SerializeField]
	private float interval;
	
	[SerializeField]
	private float snapThreshold;
	
	[SerializeField]
	private bool forceSnap;
	
	private float maxValue = 1f;
	private float minValue = 0f;
	
	private float currentValue {
		get {
			return _currentValue;
		}
		// The stored value is only snapped when within snapThreshold. With forceSnap, listeners
		// are always sent the nearest snap point, even if the stored value differs.
		set {
			// スナップ範囲内なら補正して保存
			float calculated = SnapValueIfNeeded(value);

			if(forceSnap)
			{
				// セットする値は最寄りに補正してセットする
				if(ValueUpdated != null)
					ValueUpdated(NearestSnappedValue(calculated));
			}
			else
			{
				// 保存されている値をそのままセット
				if(ValueUpdated != null)
					ValueUpdated(calculated);
			}
			
			_currentValue = calculated;
		}
	}
	
	public event System.Action<float> ValueUpdated;
	
	private bool isDrag = false;
	private Vector3 touchStartPosition;
	private float _currentValue = 0f;
	
	public void Reset(float min, float max, float current)
	{
		maxValue = max;
		minValue = min;
		
		// Writes the backing field directly, so a reset does not raise ValueUpdated.
		if(forceSnap)
			_currentValue = NearestSnappedValue(current);
		else
			_currentValue = SnapValueIfNeeded(current);
		
		UpdateViews(currentValue);
	}
	
	public float GetCurrentValue()
	{
		float calculated = 0;

		if(forceSnap)
			calculated = NearestSnappedValue(currentValue);
		else
			calculated = SnapValueIfNeeded(currentValue);

		return calculated;
	}
	
	public void SetValue(float value)
	{
		// Equal bounds would make NormalizeValue divide by zero.
		if(minValue == maxValue) {
			Debug.LogError("[EX2D_Slider] minValue and maxValue must have different value.");
			return;
		}
		
		currentValue = SnapValueIfNeeded(value);
		UpdateViews(currentValue);
	}
	
	public void TouchUpdated(Vector3 inputPosition)
	{
		// タッチ開始時点のタッチ位置を保存
		// ドラッグ判定中はタッチ開始地点が基準なのでずれない
		if(beingTouched == false) {
			touchStartPosition = inputPosition;
			beingTouched = true;
		}
		
		// 意図的にドラッグを開始しているか確認
		if(isDrag == false)
		{
			// 始点と終点の距離の２乗
			float threshold = dragThreshold*dragThreshold;
			
			// Compares squared distances in screen coordinates. Until the input moves past
			// dragThreshold from where the touch began, the value does not change.
			if(threshold < (inputPosition-touchStartPosition).sqrMagnitude)
				isDrag = true;
			else
				return;
		}
		
		beingTouched = true;
		
		// タッチ位置に追従させる
		Vector3 worldPos = Singleton<GUIManager>.I.GUICamera.ScreenToWorldPoint(inputPosition);
		// The ratio is taken in world X between the two end points; Clamp01 below keeps touches
		// beyond either end on the end value.
		float ratio = (worldPos.x - startPoint.position.x) / (endPoint.position.x - startPoint.position.x);
		
		// 割合はフルにもどす
		currentValue = DenormalizeRatio(Mathf.Clamp01(ratio));
		UpdateViews(currentValue);
	}
	
	public void TouchReleased()
	{
		if(!beingTouched)
			return;
		
		beingTouched = false;
		isDrag = false;
		
		if(forceSnap)
		{
			// On release, forceSnap moves the stored value to the nearest snap point and notifies
			// listeners.
			currentValue = NearestSnappedValue(currentValue);
		}
		UpdateViews( currentValue );
	}
	
	private bool beingTouched = false;
	
	public bool IsInTouchArea(Vector3 inputPosition)
	{
		Vector3 worldPos = Singleton<GUIManager>.I.GUICamera.ScreenToWorldPoint(inputPosition);
		return TouchAreaRect().Contains(new Vector2(worldPos.x, worldPos.y));
	}
	
	private float SnapValueIfNeeded(float value)
	{
		// An interval of zero or less turns snapping off.
		if(interval < float.Epsilon)
			return value;
		
		if(snapThreshold >= interval) {
			Debug.LogError("[EX2D_Slider] Snap Threshold must be smaller than interval.");
			return value;
		}
		
		float proximity = NearestSnappedValue(value); // 最も近いスナップ位置
		
		// 最も近いスナップ位置から一定範囲内に入っていたら
		if(proximity - snapThreshold <= value && value <= proximity + snapThreshold) {
			return proximity;
		}
		
		return value;
	}
	
	private void UpdateViews(float value)
	{
		float ratio = NormalizeValue(value);
		
		if (slidingKnob != null) {
			slidingKnob.transform.localPosition = KnobPosition(ratio);
		}
		if (slideBgFilled != null) {
			slideBgFilled.transform.localPosition = FilledSpritePosition(ratio);
			slideBgFilled.width = FilledSpriteWidth(ratio);
			slideBgFilled.Commit();
		}
		if (slideBgEmpty != null) {
			slideBgEmpty.transform.localPosition = EmptySpritePosition(ratio);
			slideBgEmpty.width = EmptySpriteWidth(ratio);
			slideBgEmpty.Commit();
		}
	}
	
	/// <summary>
	/// Walks interval-wide slices from minValue and returns the nearer edge of the slice that holds
	/// the value. The last slice is cut at maxValue. With 0..1 and interval 0.25, 0.3 lies in
	/// 0.25..0.5 and is below 0.375, so it gives 0.25.
	/// </summary>
	private float NearestSnappedValue(float value)
	{
		if(interval < float.Epsilon)
			return value;
		
		float oldSliceMin = minValue;
		int count = 0;
		
		while(oldSliceMin <= maxValue) {
			oldSliceMin = minValue + interval * count;  // スライス開始位置
			float oldSliceMax = oldSliceMin + interval; // スライス終了位置
			
			// クリッピング
			if(oldSliceMax >= maxValue)
				oldSliceMax = maxValue;
			
			// どのスライスに属しているか探す
			if(oldSliceMin <= value && value <= oldSliceMax) {
				// 中央値より下の値なので左端
				if(value <= (oldSliceMin + oldSliceMax) / 2f)
					return oldSliceMin;
				
				// 中央値より上の値なので右端
				return oldSliceMax;
			}
			
			count++;
		}
		
		// Reached when no slice holds the value, for example one above maxValue.
		return maxValue;
	}
	
	private Vector3 KnobPosition(float ratio)
	{
		Vector3 pos = (1 - ratio) * startPoint.localPosition + ratio * endPoint.localPosition;
		return Vector3Utils.AddZ(pos, knobZ);
	}
	
	private Vector3 LeftPosition()
	{
		return Vector3Utils.AddX(startPoint.localPosition, -knobWidth/2f);
	}
	
	private Vector3 RightPosition()
	{
		return Vector3Utils.AddX(endPoint.localPosition, knobWidth/2f);
	}
	
	private Vector3 FilledSpritePosition(float ratio)
	{
		Vector3 knobPosition = KnobPosition(ratio);
		// The filled sprite spans from the track's left edge to the knob. With ends at x -100 and
		// 100, knobWidth 10 and ratio 0.25, the knob is at -50 and the left edge at -105, so the
		// sprite is centered at -77.5 and is 55 wide.
		Vector3 spritePosition = (LeftPosition() + knobPosition) / 2f;
		return spritePosition;
	}
	
	private float FilledSpriteWidth(float ratio)
	{
		return BgWidth() * ratio + knobWidth/2f;
	}
	
	private Vector3 EmptySpritePosition(float ratio)
	{
		Vector3 knobPosition = KnobPosition(ratio);
		Vector3 spritePosition = (RightPosition() + knobPosition) / 2f;
		return spritePosition;
	}
	
	private float EmptySpriteWidth(float ratio)
	{
		return BgWidth() * (1 - ratio) + knobWidth/2f;
	}
	
	private float BgWidth()
	{
		Vector3 startPos = startPoint.localPosition;
		return Mathf.Abs(startPos.x - endPoint.localPosition.x);
	}
	
	private float NormalizeValue(float value)
	{
		return Mathf.Clamp01( (value - minValue) / (maxValue - minValue) );
	}
	
	private float DenormalizeRatio(float ratio)
	{
		return (1-ratio) * minValue +ratio * maxValue;
	}
	
	private Rect TouchAreaRect()
	{
		Vector3 center = (startPoint.position + endPoint.position) / 2;
		
		// The touch rectangle is at least as wide as the track plus one knob, and centered on the
		// midpoint of the two ends.
		float width = Mathf.Max(Mathf.Abs(startPoint.position.x - endPoint.position.x) + knobWidth, touchAreaSize.x);
		float height = touchAreaSize.y;
		
		return new Rect(center.x - width/2, center.y - height/2, width, height);
	}
	
	void OnDrawGizmos()
	{
		Rect rect = TouchAreaRect();
		
		Gizmos.color = Color.green;
		Vector3 center = rect.center;
		Gizmos.DrawWireCube(new Vector3(center.x, rect.center.y, transform.position.z), new Vector3(rect.width, rect.height, 0));
		
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(startPoint.position, 10);
		
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(endPoint.position, 10);
		
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireCube(slidingKnob.transform.position, new Vector3(knobWidth, rect.height, 0));

		if(Application.isPlaying)
			return;
		
		// In the editor outside play mode, debugRatio previews the layout. With the default 0..1
		// bounds it acts directly as the ratio.
		UpdateViews(debugRatio);
	}
	
	[SerializeField]
	private float debugRatio;
}
