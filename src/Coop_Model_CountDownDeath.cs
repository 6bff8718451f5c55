/*
 * Converts a ToBeCountDownDeathStatusOperation to and from a packet with two ints, a type and a
 * turn count. The nested Converter, tied in by the attribute, copies them field for field in each
 * direction.
 */
using System;

[OperationPacketAttribute(typeof(ToBeCountDownDeathStatusOperation), typeof(Coop_Model_CountDownDeath.Converter))]
public class Coop_Model_CountDownDeath : Coop_Model_OperationPacket
{
    public Coop_Model_CountDownDeath()
    {
        packet_type = PACKET_TYPE.COUNT_DOWN_DEATH;
    }

    public int ty;
    public int type { 
        get { return this.ty; }
        set { this.ty = value; }
    }

    public int tc;
    public int turn_count { 
        get { return this.tc; }
        set { this.tc = value; }
    }

    public class Converter : IOperationPacketConverter
    {
        public Converter() { }

        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            ToBeCountDownDeathStatusOperation obj = new ToBeCountDownDeathStatusOperation();
            Coop_Model_CountDownDeath cdd = (Coop_Model_CountDownDeath)packet;
            obj.type = cdd.type;
            // The names differ between the two sides, turnCount on the operation and turn_count on
            // the packet. If either is renamed, both converter methods must change together.
            obj.turnCount = cdd.turn_count;
            return obj;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            Coop_Model_CountDownDeath packet = new Coop_Model_CountDownDeath();
            ToBeCountDownDeathStatusOperation ope = (ToBeCountDownDeathStatusOperation)operation;
            packet.type = ope.type;
            packet.turn_count = ope.turnCount;
            return packet;
        }
    }
}
