/*
 * Moves a cursor that can show a copy of a given icon. SetSprite replaces any earlier copy under
 * the icon locator. Move either eases toward a position or steps a third of the way on each call.
 */
using UnityEngine;

/// <summary>
/// Cursor unit
/// </summary>
public class CursorElement : MonoBehaviour
{
	[SerializeField] private ElementModel m_CachedElement;
	[SerializeField] private Transform m_IconSpriteLocator;

	private GameObject m_CacheSpriteObj;

	public void SetSprite(Transform target)
	{
		if (m_CacheSpriteObj != null) {
			Destroy(m_CacheSpriteObj);
			m_CacheSpriteObj = null;
		}
		if (target == null) {
			return;
		}
		Transform cloneTransform = Instantiate(target) as Transform;
		cloneTransform.parent = m_IconSpriteLocator;
		cloneTransform.ClearLocal();
		// Gives the copy this object's layer, so it renders with the cursor.
		cloneTransform.gameObject.layer = gameObject.layer;
		m_CacheSpriteObj = cloneTransform.gameObject;
	}

	/// <summary>
	/// Move
	/// Without tween, this only moves a third of the way to the target position
	/// </summary>
	public void Move(Vector3 pos, float time, bool tween = false)
	{
		Stop();
		Transform t = transform;
		if (!tween) {
			// Repeated calls converge: moving from x 0 toward 9 gives 3, then 5, then about 6.33;
			// time is unused here.
			t.localPosition = t.localPosition + (pos - t.localPosition) / 3f;
		} else {
			iTween.MoveTo(gameObject, iTween.Hash("x", pos.x,  "y", pos.y, "time", time, "easetype", iTween.EaseType.easeOutCubic, "islocal", true));
		}
	}

	public void Stop()
	{
		iTween.Stop(gameObject);
	}
}
