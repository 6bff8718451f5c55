/*
 * Pairs BombExplosionOperations with a payload-free packet through the attribute. The packet type
 * set in the constructor is all that identifies it. The nested Converter reads neither the
 * incoming packet nor the outgoing operation and simply creates a new counterpart each time.
 */
using System;

[OperationPacketAttribute(typeof(BombExplosionOperations), typeof(Coop_Model_BombExplosion.Converter))]
public class Coop_Model_BombExplosion : Coop_Model_OperationPacket
{
    public Coop_Model_BombExplosion()
    {
        packet_type = PACKET_TYPE.BOMB_EXPLOSION;
    }

    public class Converter : IOperationPacketConverter
    {
        public Converter()
        {
        }
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            BombExplosionOperations op = new BombExplosionOperations();
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            Coop_Model_BombExplosion obj = new Coop_Model_BombExplosion();
            return obj;
        }
    }
}
