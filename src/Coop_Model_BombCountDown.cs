/*
 * Converts a BombCountDownOperations to and from a packet with no payload beyond its PACKET_TYPE.
 * The nested Converter ignores its argument in both directions and returns a fresh object, so the
 * packet type alone is the whole message.
 */
using System;

[OperationPacketAttribute(typeof(BombCountDownOperations), typeof(Coop_Model_BombCountDown.Converter))]
public class Coop_Model_BombCountDown : Coop_Model_OperationPacket
{
    public Coop_Model_BombCountDown()
    {
        packet_type = PACKET_TYPE.BOMB_COUNTDOWN;
    }

    public class Converter : IOperationPacketConverter
    {
        public Converter()
        {
        }
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            BombCountDownOperations op = new BombCountDownOperations();
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            Coop_Model_BombCountDown obj = new Coop_Model_BombCountDown();
            return obj;
        }
    }
}
