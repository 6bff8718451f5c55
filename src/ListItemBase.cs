/*
 * Slides a list item horizontally into or out of view with iTween, delaying each item by its index
 * so that rows move in sequence. IsAnimation is true from the start of a slide until its
 * completion callback runs.
 */
using UnityEngine;

public class ListItemBase : MonoBehaviour
{
	private	float							m_Offset_x					= 0;
	public bool IsAnimation {
		get; set;
	}

	/// <summary>
	/// Off-screen x offset that items slide in from and out to.
	/// </summary>
	private readonly float					ANIMATION_START_X	= 1000;
	/// <summary>
	/// Extra delay per index step. For example, index 4 with a default delay of 0 starts after 0.2
	/// s, and each slide then lasts 0.2 s.
	/// </summary>
	private float							m_DelayRate			= 0.05f;
	private float							m_Time				= 0.2f;

	/// <summary>
	/// このUIオブジェクトのAwake時に呼ばれます。
	/// </summary>
	private void Awake()
	{
	}

	public void	OpenAnimation( int delay_index, float default_delay = 0 )
	{
		// Repositions the item for the current orientation before the slide starts, when an
		// OrientationHandler is present.
		var ormationComp = GetComponent<OrientationHandler>();
		if( ormationComp != null ){
			ormationComp.Reposition();
		}
		IsAnimation = true;
		
		m_Offset_x = ANIMATION_START_X;

		// Tweens x from 1000 down to 0 and writes each value straight to the item's x position.
		// The tween is tagged with an id; the close tween has none.
		iTween.ValueTo(
			gameObject,
			iTween.Hash(
				"id",			"lsitopen_animation",
				"from",			m_Offset_x,
				"to",			0f,
				"delay",		default_delay + delay_index * m_DelayRate,
				"time",			m_Time,
				"onupdate",		(System.Action<float>)( (x) => {
					m_Offset_x = x;
					transform.SetX( m_Offset_x );
				}),
				"oncomplete",	(System.Action)( () => {
					IsAnimation = false;
				})
				)
			);
	}

	public void CloseAnimation( int delay_index, float default_delay = 0 )
	{
		IsAnimation = true;
		
		m_Offset_x = 0;
		
		// Mirrors the open animation, moving x from 0 out to 1000 with the same delay and
		// duration.
		iTween.ValueTo(
			gameObject,
			iTween.Hash(
				"from",			m_Offset_x,
				"to",			ANIMATION_START_X,
				"delay",		default_delay + delay_index * m_DelayRate,
				"time",			m_Time,
				"onupdate",		(System.Action<float>)( (x) => {
					m_Offset_x = x;
					transform.SetX( m_Offset_x );
				}),
				"oncomplete",	(System.Action)( () => {
					IsAnimation = false;
				})
				)
			);
	}
}
