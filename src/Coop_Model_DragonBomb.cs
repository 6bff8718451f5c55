/*
 * Carries a dragon bomb's random seed between clients. The attribute lets
 * Initialize_Coop_Model_OperationPacket register the nested Converter under both
 * DragonBombOperation and this packet type, so ToPacket and ToOperation each find it from their
 * own side.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of DragonBombOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(DragonBombOperation), typeof(Coop_Model_DragonBomb.Converter))]
public class Coop_Model_DragonBomb : Coop_Model_OperationPacket
{
    public Coop_Model_DragonBomb()
    {
        packet_type = PACKET_TYPE.DRAGON_BOMB;
    }

    /// <summary>
    /// Copied unchanged in both directions, so the receiver's operation holds the sender's seed.
    /// </summary>
    public int RandomSeed;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_DragonBomb)packet;
            var op = new DragonBombOperation();
            op.RandomSeed = obj.RandomSeed;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (DragonBombOperation)operation;
            var obj = new Coop_Model_DragonBomb();
            obj.RandomSeed = ope.RandomSeed;
            return obj;
        }
    }
}
