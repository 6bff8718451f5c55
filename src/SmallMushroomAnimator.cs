/*
 * Animates the mushroom model's scale. While idle, Update makes the Y scale pulse between
 * MinScaleY and MaxScaleY as a sine wave, with a random phase for each instance. Deflate and
 * Ignition stop the idle loop and start one-shot iTween value tweens. Each returns a
 * WaitForSeconds equal to its tween's length so callers can yield on it. Idle restarts the
 * pulsing.
 */
using System;
using System.Linq;
using System.Collections;
using UnityEngine;

#region SHARED
/// <summary>
/// 揺れるアニメーションを実装しています。
/// </summary>
#endregion
public class SmallMushroomAnimator : MonoBehaviour
{
    // Transform参照
    private Transform _cachedTransform;
    
    // 揺れの位相
    private float _randomAngle;
    
    private bool _idleAnimation = true ;

    #region SHARED
    /// <summary>
    /// 頻度を取得または設定します。
    /// </summary>
    #endregion
    public float Frequency = 1.5f;

    #region SHARED
    /// <summary>
    /// 最小スケールを取得または設定します。
    /// </summary>
    #endregion
    public float MinScaleY = 0.9f;

    #region SHARED
    /// <summary>
    /// 最大スケールを取得または設定します。
    /// </summary>
    #endregion
    public float MaxScaleY = 1.1f;

    #region SHARED
    /// <summary>
    /// 待機アニメーションを再生します。
    /// </summary>
    #endregion
    public void Idle()
    {
		_idleAnimation = true;
    }

	#region SHARED
	/// <summary>
	/// しぼむアニメーションを再生します。
	/// </summary>
	#endregion
	public YieldInstruction Deflate()
	{
		_idleAnimation = false;

		var param = new Hashtable();

		param["from"] = 0.0f;
		param["to"] = 1.0f;
		param["onupdate"] = new Action<float>(t =>
		{
			// u falls from 1 to 0, so the scale shrinks to zero while a random tilt of up to ±20°
			// is re-rolled on every update and fades out.
			float u = 1.0f - t;
			transform.localRotation = Quaternion.Euler(UnityEngine.Random.Range(-20.0f, 20.0f) * u, 0.0f, UnityEngine.Random.Range(-20.0f, 20.0f) * u);
			transform.localScale = Vector3.one * u;
		});
		param["easetype"] = iTween.EaseType.easeInQuart;
		param["time"] = 0.6f;

		iTween.ValueTo(this.gameObject, param);

		// The idle flag stays false, so the model stays at zero scale after the tween until Idle
		// is called.
		return new WaitForSeconds(0.6f);
	}

	#region SHARED
	/// <summary>
	/// 爆発アニメーションを再生します。
	/// </summary>
	#endregion
	public YieldInstruction Ignition()
	{
		_idleAnimation = false;

		var param = new Hashtable();

		param["from"] = 0.0f;
		param["to"] = 1.0f;
		param["onupdate"] = new Action<float>(t =>
		{
			// Scale grows from 0.5 to 1.1 with ±10% random jitter on every update. At t = 0.5 it
			// is 0.8 before jitter.
			transform.localScale = Vector3.one * UnityEngine.Random.Range(0.9f, 1.1f) * (0.5f + t * 0.6f);
		});
		param["easetype"] = iTween.EaseType.easeOutQuart;
		param["time"] = 0.5f;

		iTween.ValueTo(this.gameObject, param);

		return new WaitForSeconds(0.5f);
	}

    #region SHARED
    /// <summary>
    /// 初期化します。
    /// </summary>
    #endregion
    void Awake()
    {
        _cachedTransform = this.transform;
        // A random whole degree from 0 to 359 is converted to radians, so separate instances pulse
        // out of step.
        _randomAngle = UnityEngine.Random.Range(0, 360) * Mathf.Deg2Rad;
    }
    
    #region SHARED
    /// <summary>
    /// 待機アニメーションを更新します。
    /// </summary>
    #endregion
    void Update()
    {
	    if( _idleAnimation == true )
	    {
	        float a = Mathf.Sin( 2.0f * Mathf.PI * Frequency * Time.time + _randomAngle );
	        a = a / 2 + 0.5f;
	        // The sine is mapped to 0..1 and then to the scale range. With the defaults, a sine of
	        // 0 gives 1.0 and a sine of 1 gives 1.1.
	        a = MinScaleY + (MaxScaleY - MinScaleY) * a;
	        
	        _cachedTransform.localScale = new Vector3(1, a, 1) ;
	    }
    }
}
