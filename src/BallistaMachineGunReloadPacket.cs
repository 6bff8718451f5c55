/*
 * Pairs BallistaMachineGunReloadOperation with a packet that has no data of its own. Each
 * Converter direction just creates a fresh empty instance of the other side, so only the packet
 * type code tells the receiver a reload happened.
 */
using System;
using UnityEngine;

[OperationPacket(
    typeof(BallistaMachineGunReloadOperation), 
    typeof(BallistaMachineGunReloadPacket.Converter))]
public class BallistaMachineGunReloadPacket : Coop_Model_OperationPacket
{
    public BallistaMachineGunReloadPacket()
    {
        packet_type = PACKET_TYPE.BALLISTA_MACHINE_GUN_RELOAD;
    }

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var operation = new BallistaMachineGunReloadOperation();
            return operation;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var packet = new BallistaMachineGunReloadPacket();
            return packet;
        }
    }
}
