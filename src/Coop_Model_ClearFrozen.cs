/*
 * Converts a ClearFrozenStatusOperation to and from a packet carrying its single clear flag. The
 * nested Converter creates the target object first, then casts its argument and copies the bool
 * straight across in either direction.
 */
using System;

[OperationPacketAttribute(typeof(ClearFrozenStatusOperation), typeof(Coop_Model_ClearFrozen.Converter))]
public class Coop_Model_ClearFrozen : Coop_Model_OperationPacket
{
    public Coop_Model_ClearFrozen()
    {
        packet_type = PACKET_TYPE.CLEAR_FROZEN;
    }

    public bool ca;
    public bool clear
    {
        get { return this.ca; }
        set { this.ca = value; } 
    }


    public class Converter : IOperationPacketConverter
    {
        public Converter() { }

        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            ClearFrozenStatusOperation obj = new ClearFrozenStatusOperation();
            Coop_Model_ClearFrozen cf = (Coop_Model_ClearFrozen)packet;
            // A packet that never had clear set yields false here, because ca is a bool field with
            // no initialiser.
            obj.clear = cf.clear;
            return obj;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            Coop_Model_ClearFrozen packet = new Coop_Model_ClearFrozen();
            ClearFrozenStatusOperation ope = (ClearFrozenStatusOperation)operation;
            packet.clear = ope.clear;
            return packet;
        }
    }
}
