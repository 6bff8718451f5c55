/*
 * Signals an iron giant charge with no payload. The converter creates a new, empty
 * IronGiantChargeOperation or packet each time, and the constructor only sets packet_type.
 */
using UnityEngine;
using System;

[OperationPacketAttribute(typeof(IronGiantChargeOperation), typeof(Coop_Model_IronGiantCharge.Converter))]
public class Coop_Model_IronGiantCharge : Coop_Model_OperationPacket
{
    public Coop_Model_IronGiantCharge()
    {
        packet_type = PACKET_TYPE.IRON_GIANT_CHARGE;
    }
    
    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var coop_packet = (packet as Coop_Model_IronGiantCharge);
            // Nothing is read from the packet, so the operation comes out the same for any input,
            // even null.
            var operation = new IronGiantChargeOperation();
            return operation;
        }
        
        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = operation as IronGiantChargeOperation;
            var packet = new Coop_Model_IronGiantCharge();
            return packet;
        }
    }
}
