/*
 * Caches the parent CharacterBase, this object's collider and the parent's position once in Start,
 * so subclasses can spot hits from sibling colliders and reflect the parent's movement.
 */
using UnityEngine;
public class BattleCollisionBase : MonoBehaviour
{
	private void Start()
	{
		if (base.transform.parent != null) {
			m_CacheParent = base.transform.parent.GetComponent<CharacterBase>();
		}
		m_CacheCollider = base.gameObject.GetComponent<Collider>();
		if (m_CacheParent != null && m_CacheParent.CacheTrans != null) {
			m_OldPosition = m_CacheParent.CacheTrans.position;
		}
	}

	protected bool isEqualParent(Collision info)
	{
		if (info == null) {
			return false;
		}
		if (m_CacheParent == null) {
			return false;
		}
		Transform parent = info.gameObject.transform.parent;
		if (parent == null) {
			return false;
		}
		return parent.gameObject.GetInstanceID() == m_CacheParent.gameObject.GetInstanceID();
	}

	protected Vector3 CalcReflectVector(Vector3 normal)
	{
		// Mirrors MoveDir about a unit normal as d - 2(d·n)n, e.g. d=(1,0,-1) and n=(0,0,1) give
		// (1,0,1); Start must have found a parent or this throws.
		return m_CacheParent.Move.MoveDir - 2f * Vector3.Dot(m_CacheParent.Move.MoveDir, normal) * normal;
	}

	public void OnCollisionStay(Collision info)
	{
	}

	public Collider CacheCollider
	{
		get
		{
			return m_CacheCollider;
		}
	}

	protected Collider m_CacheCollider;
	protected CharacterBase m_CacheParent;
	protected Vector3 m_OldPosition;
}
