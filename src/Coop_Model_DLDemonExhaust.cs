/*
 * Pairs a DarkLightDemonExhaustOperation with a packet that carries nothing but its PACKET_TYPE.
 * The nested Converter casts its argument in each direction but takes no data from it. A
 * mismatched type therefore still throws InvalidCastException before a fresh counterpart is
 * returned.
 */
using System;

[OperationPacketAttribute(typeof(DarkLightDemonExhaustOperation), typeof(Coop_Model_DLDemonExhaust.Converter))]
public class Coop_Model_DLDemonExhaust : Coop_Model_OperationPacket
{
    public Coop_Model_DLDemonExhaust()
    {
        packet_type = PACKET_TYPE.DARK_LIGHT_DEMON_EXHAUST;
    }

    public class Converter : IOperationPacketConverter
    {
        public Converter()
        {
        }
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            Coop_Model_DLDemonExhaust obj = (Coop_Model_DLDemonExhaust)packet;
            DarkLightDemonExhaustOperation op = new DarkLightDemonExhaustOperation();
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            DarkLightDemonExhaustOperation ope = (DarkLightDemonExhaustOperation)operation;
            Coop_Model_DLDemonExhaust obj = new Coop_Model_DLDemonExhaust();
            return obj;
        }
    }
}
