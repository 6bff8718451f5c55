/*
 * Converts a ballista machine-gun shot to and from its packet. The only payload is the operation's
 * RandomSeed, carried in rs and copied back unchanged by ToOperation.
 */
using System;
using UnityEngine;

[OperationPacket(
    typeof(BallistaMachineGunShootOperation), 
    typeof(BallistaMachineGunShootPacket.Converter))]
public class BallistaMachineGunShootPacket : Coop_Model_OperationPacket
{
    public int rs;

    public BallistaMachineGunShootPacket()
    {
        // The type code is set in the constructor, so the parameterless instance created by
        // ToPacket already carries the shoot code.
        packet_type = PACKET_TYPE.BALLISTA_MACHINE_GUN_SHOOT;
    }

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var castedPacket = (BallistaMachineGunShootPacket)packet;
            var operation = new BallistaMachineGunShootOperation();
            operation.RandomSeed = castedPacket.rs;
            return operation;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var castedOperation = (BallistaMachineGunShootOperation)operation;
            var packet = new BallistaMachineGunShootPacket();
            packet.rs = castedOperation.RandomSeed;
            return packet;
        }
    }
}
