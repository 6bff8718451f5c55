using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// A coin, material or treasure box dropped in battle that flies in an arc to its counter icon on
/// the screen; on arrival it reports what it carried and goes back to the effect pool.
/// </summary>
public class DropItemEffect : EffectBase
{
	public enum DropItemType
	{
		Coin,
		Material,
		Box,
	}

	[SerializeField]
	private float m_FlightTime = 0.8f;
	[SerializeField]
	private float m_Height = 2.0f;
	[SerializeField]
	private float m_GimmickWait = 0.5f;

	public DropItemType DropType = DropItemType.Coin;

	/// <summary>
	/// The dropped object that rides on the effect (a treasure box gimmick), destroyed on arrival.
	/// </summary>
	public Transform DropItemTrans;

	public ItemModel Item { get; private set; }

	public void SetItem(ItemModel item)
	{
		Item = item;
		DropType = DropItemType.Material;
	}

	public void ThrowTo(Transform target, int count, Action<DropItemEffect, int> onArrived)
	{
		StartCoroutine(Fly(target, count, 0f, onArrived));
	}

	/// <summary>
	/// Like ThrowTo, after a short wait for the gimmick's own fall to show.
	/// </summary>
	public void ThrowToGimmick(Transform target, int count, Action<DropItemEffect, int> onArrived)
	{
		StartCoroutine(Fly(target, count, m_GimmickWait, onArrived));
	}

	private IEnumerator Fly(Transform target, int count, float wait, Action<DropItemEffect, int> onArrived)
	{
		if (0f < wait)
			yield return new WaitForSeconds(wait);
		Vector3 from = transform.position;
		for (float t = 0f; t < m_FlightTime; t += Time.deltaTime) {
			float r = t / m_FlightTime;
			transform.position = Vector3.Lerp(from, target.position, r) + Vector3.up * m_Height * 4f * r * (1f - r);
			yield return null;
		}
		transform.position = target.position;
		if (DropItemTrans != null) {
			Destroy(DropItemTrans.gameObject);
			DropItemTrans = null;
		}
		if (onArrived != null)
			onArrived(this, count);
		Singleton<EffectManager>.I.DestroyEffect(this);
	}
}
