/*
 * Signals an iron giant discharge with no payload; apart from packet_type, nothing is set on
 * either side of the conversion.
 */
using UnityEngine;
using System;

[OperationPacketAttribute(typeof(IronGiantDischargeOperation), typeof(Coop_Model_IronGiantDischarge.Converter))]
public class Coop_Model_IronGiantDischarge : Coop_Model_OperationPacket
{
    public Coop_Model_IronGiantDischarge()
    {
        packet_type = PACKET_TYPE.IRON_GIANT_DISCHARGE;
    }
    
    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var coop_packet = (packet as Coop_Model_IronGiantDischarge);
            // The operation does not depend on the packet's contents, so any input, null included,
            // yields the same empty operation.
            var operation = new IronGiantDischargeOperation();
            return operation;
        }
        
        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = operation as IronGiantDischargeOperation;
            // Likewise, the packet is built without reading the operation.
            var packet = new Coop_Model_IronGiantDischarge();
            return packet;
        }
    }
}
