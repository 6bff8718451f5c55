/*
 * Animates a skill point bar with iTween. The gauge's x scale is set to current over max, the bar
 * is yellow below borderThreshold and green otherwise, and the text shows the floored current over
 * the max. currentPoint is read back from the gauge scale when a tween completes or is cancelled,
 * so the next target animates from wherever the previous animation reached.
 */
using UnityEngine;

public class SkillGaugeController : MonoBehaviour 
{
	[SerializeField]
	exSpriteBorder skillGauge = null;
	[SerializeField]
	exSpriteFont valueText = null;

	float currentPoint;
	float maxPoint;

	[SerializeField]
	float borderThreshold = 0.5f;

	string ValueFormat = "{0}/{1}";

	public void Initialize( int current, int max )
	{
		maxPoint = max;
		// A duration of zero jumps straight to the value.
		SkillPointTo( current, duration: 0 );
	}
	/// <summary>
	/// スキルポイントの画像を指定した値まで変化
	/// </summary>
	/// <param name="point">Point.</param>
	public void SkillPointTo( int point, float duration = 0.3f )
	{
		if ( gameObject.GetComponent<iTween>() )
		{
			OnCancel();
		}

		float to = point;
		// Clamped to the range 0 to maxPoint, so 12 with a max of 10 animates to 10.
		to = Mathf.Clamp( to, 0, maxPoint );

		iTween.ValueTo( gameObject, iTween.Hash(
			"from", currentPoint,
			"to", to,
			"time", duration,
			"onupdate", "OnUpdateGaugeValue",
			"oncomplete", "OnComplete"
			) );
	}

	void OnUpdateGaugeValue( float value )
	{
		// For example, 7 of 10 gives a scale of 0.7, which is green with the default threshold of
		// 0.5.
		var ratio = value / maxPoint;

		skillGauge.transform.localScale = new Vector3( ratio, 1.0f, 1.0f );
		OnUpdateBarColor( ratio );

		valueText.text = string.Format( ValueFormat, Mathf.Floor( value ), maxPoint );
		valueText.Commit();
	}

	void OnUpdateBarColor( float threshold )
	{
		if ( threshold < borderThreshold )
		{
			skillGauge.color = Color.yellow;
		}
		else
		{
			skillGauge.color = Color.green;
		}
		skillGauge.Commit();
	}

	/// <summary>
	/// アニメーション終了時
	/// </summary>
	void OnComplete()
	{
		// Reads the value back from the gauge scale rather than the target, so a cancelled tween
		// leaves currentPoint at the partial value.
		currentPoint = skillGauge.transform.localScale.x * maxPoint;
	}

	void OnCancel()
	{
		iTween.Stop( gameObject );
		OnComplete();
	}
}
