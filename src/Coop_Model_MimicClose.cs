/*
 * Signals a mimic close with no payload; the converter only makes fresh empty instances, and the
 * constructor only sets packet_type.
 */
using UnityEngine;
using System;

[OperationPacketAttribute(typeof(MimicCloseOperation), typeof(Coop_Model_MimicClose.Converter))]
public class Coop_Model_MimicClose : Coop_Model_OperationPacket
{
    public Coop_Model_MimicClose()
    {
        packet_type = PACKET_TYPE.MIMIC_CLOSE;
    }
    
    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var coop_packet = (packet as Coop_Model_MimicClose);
            // The operation is built without reading the packet, so it comes out the same for any
            // input.
            var operation = new MimicCloseOperation();
            return operation;
        }
        
        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = operation as MimicCloseOperation;
            var packet = new Coop_Model_MimicClose();
            return packet;
        }
    }
}
