/*
 * Pools coin and trail GameObjects, filling them slowly after Start so that not all are created in
 * one frame. Get hands out an activated object, or null when its queue is empty. Return
 * deactivates the object, parents it back under m_Root and queues it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemEffect_Buffer : MonoBehaviour 
{
	#region CONST VALUES

	/// <summary>
	/// This is only the queues' starting capacity, and it does not stop them from growing.
	/// </summary>
	private const int MAX_CAPACITY = 300;			// 最大容量
	private const int MAX_FIRST_COIN_NUM = 150;		// 以下が起動時コイン生成数

	#endregion

	[SerializeField] private Transform	m_Root;			// 生成したコインの親


	private Queue<GameObject> m_Trail_Queue = new Queue<GameObject> (MAX_CAPACITY);
	private Queue<GameObject> m_Coin_Queue = new Queue<GameObject> (MAX_CAPACITY);

	void Start () 
	{
		StartCoroutine (CreateCache ());
	}

	IEnumerator CreateCache()
	{
		var trail_prefab = Resources.Load ("Effects/Item/Coin2DTrail");
		var coin_prefab = Resources.Load ("Effects/Item/Coin");

		for(int i = 0; i < MAX_FIRST_COIN_NUM; ++i)
		{
			var trail = Instantiate( trail_prefab ) as GameObject;
			m_Trail_Queue.Enqueue ( trail );
			trail.SetActive (false);
			trail.transform.parent = m_Root;
			// Each object gets a frame of its own: 150 pairs take about 300 frames to fill. Until
			// then, Get may return null.
			yield return null;

			var coin = Instantiate( coin_prefab ) as GameObject;
			m_Coin_Queue.Enqueue ( coin );
			coin.SetActive (false);
			coin.transform.parent = m_Root;
			yield return null;
		}
	}

	public GameObject GetCoin()
	{
		// This is also hit while CreateCache is still running, so callers must handle null.
		if (m_Coin_Queue.Count == 0) {
			return null;
		}

		var coin = m_Coin_Queue.Dequeue ();
		coin.SetActive (true);
		return coin;
	}

	public GameObject GetTrail()
	{
		if (m_Trail_Queue.Count == 0) {
			return null;
		}

		var trail = m_Trail_Queue.Dequeue ();
		trail.SetActive (true);
		return trail;
	}

	/// <summary>
	/// Nothing stops the same object from being returned twice, which would queue it twice.
	/// </summary>
	public void ReturnCoin( GameObject coin )
	{
		coin.SetActive (false);
		coin.transform.parent = m_Root;
		m_Coin_Queue.Enqueue ( coin );
	}

	public void ReturnTrail( GameObject trail)
	{
		trail.SetActive (false);
		trail.transform.parent = m_Root;
		m_Trail_Queue.Enqueue ( trail );
	}
}
