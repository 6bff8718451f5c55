using System;
using System.Collections.Generic;

/// <summary>
/// Network form of one Operation. Each packet class names its Operation and converter through
/// OperationPacketAttribute; the tables are built once by Initialize_Coop_Model_OperationPacket.
/// </summary>
public class Coop_Model_OperationPacket : Coop_Model_Base
{
	/// <summary>
	/// Turn time at which the operation was sent.
	/// </summary>
	public float time {
		get { return this.tm; }
		set { this.tm = value; }
	}
	public float tm;

	static Dictionary<Type, IOperationPacketConverter> s_OperationConverters;
	static Dictionary<Type, IOperationPacketConverter> s_PacketConverters;

	public static bool IsInitialized
	{
		get { return s_OperationConverters != null; }
	}

	public static void Initialize_Coop_Model_OperationPacket()
	{
		var operationConverters = new Dictionary<Type, IOperationPacketConverter>();
		var packetConverters = new Dictionary<Type, IOperationPacketConverter>();
		foreach (Type type in typeof(Coop_Model_OperationPacket).Assembly.GetTypes())
		{
			if (!type.IsSubclassOf(typeof(Coop_Model_OperationPacket)))
			{
				continue;
			}
			foreach (OperationPacketAttribute attr in type.GetCustomAttributes(typeof(OperationPacketAttribute), false))
			{
				var converter = (IOperationPacketConverter)Activator.CreateInstance(attr.ConverterType);
				operationConverters[attr.OperationType] = converter;
				packetConverters[type] = converter;
			}
		}
		s_PacketConverters = packetConverters;
		s_OperationConverters = operationConverters;
	}

	/// <summary>
	/// Packet for the operation, or null when its type has no packet form.
	/// </summary>
	public static Coop_Model_OperationPacket ToPacket(Operation operation)
	{
		IOperationPacketConverter converter;
		if (!s_OperationConverters.TryGetValue(operation.GetType(), out converter))
		{
			return null;
		}
		return converter.ToPacket(operation);
	}

	/// <summary>
	/// Operation that this packet carries, or null when its type has no converter.
	/// </summary>
	public Operation ToOperation()
	{
		IOperationPacketConverter converter;
		if (!s_PacketConverters.TryGetValue(GetType(), out converter))
		{
			return null;
		}
		return converter.ToOperation(this);
	}
}
