/*
 * Converts a DarkLightDemonLightningOperation to and from a packet with no fields of its own,
 * identified only by its PACKET_TYPE. The nested Converter casts the argument it receives, which
 * throws on a wrong type, and then returns a new, empty counterpart.
 */
using System;

[OperationPacketAttribute(typeof(DarkLightDemonLightningOperation), typeof(Coop_Model_DLDemonLightning.Converter))]
public class Coop_Model_DLDemonLightning : Coop_Model_OperationPacket
{
    public Coop_Model_DLDemonLightning()
    {
        packet_type = PACKET_TYPE.DARK_LIGHT_DEMON_LIGHTNING;
    }

    public class Converter : IOperationPacketConverter
    {
        public Converter()
        {
        }
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            Coop_Model_DLDemonLightning obj = (Coop_Model_DLDemonLightning)packet;
            DarkLightDemonLightningOperation op = new DarkLightDemonLightningOperation();
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            DarkLightDemonLightningOperation ope = (DarkLightDemonLightningOperation)operation;
            Coop_Model_DLDemonLightning obj = new Coop_Model_DLDemonLightning();
            return obj;
        }
    }
}
