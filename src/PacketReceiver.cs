using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Packets received for one object (CoopManager or a stage object). Readers walk `packets` and
/// queue what they have handled with AddDeleteQueue; the queue is emptied after the frame's
/// readers have run, so the list is never changed while it is walked.
/// </summary>
public class PacketReceiver : MonoBehaviour
{
	public List<Coop_Model_Base> packets = new List<Coop_Model_Base>();

	List<Coop_Model_Base> m_DeleteQueue = new List<Coop_Model_Base>();

	public void Set(Coop_Model_Base packet)
	{
		packets.Add(packet);
	}

	public void AddDeleteQueue(Coop_Model_Base packet)
	{
		m_DeleteQueue.Add(packet);
	}

	public void EraseAllPackets()
	{
		packets.Clear();
		m_DeleteQueue.Clear();
	}

	void LateUpdate()
	{
		foreach (var packet in m_DeleteQueue)
		{
			packets.Remove(packet);
		}
		m_DeleteQueue.Clear();
	}
}
