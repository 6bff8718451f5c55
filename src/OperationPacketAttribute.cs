using System;

/// <summary>
/// Names the Operation that a Coop_Model_OperationPacket carries and the converter between them.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
public class OperationPacketAttribute : Attribute
{
	public Type OperationType { get; private set; }
	public Type ConverterType { get; private set; }

	public OperationPacketAttribute(Type operationType, Type converterType)
	{
		OperationType = operationType;
		ConverterType = converterType;
	}
}
