using UnityEngine;

/// <summary>
/// Drives a stage object from its co-op partner: each operation packet received for it is turned
/// back into its operation and run on the object's network operator. Coop_Helper enables it while
/// the object receives.
/// </summary>
public class Logic_Character_NetworkAI : MonoBehaviour
{
	StageObjectBase m_Owner;

	void Awake()
	{
		m_Owner = GetComponent<StageObjectBase>();
		if (!m_Owner.NetworkOperator)
		{
			m_Owner.NetworkOperator = m_Owner.Operator is GimmickOperator
				? (Operator)gameObject.AddComponent<GimmickOperator>()
				: gameObject.AddComponent<CharacterOperator>();
		}
	}

	void Update()
	{
		foreach (var packet in m_Owner.PacketReceiver.packets)
		{
			var operationPacket = packet as Coop_Model_OperationPacket;
			if (operationPacket == null)
			{
				continue;
			}
			m_Owner.PacketReceiver.AddDeleteQueue(packet);
			var operation = operationPacket.ToOperation();
			if (operation != null)
			{
				m_Owner.NetworkOperator.ExecuteOperations(operation);
			}
		}
	}
}
