/*
 * Converts a single ballista machine-gun projectile to and from its packet. The projectile's index
 * and its start and end points travel in pi, sp and ep, and each Converter direction copies all
 * three fields across.
 */
using System;
using UnityEngine;

[OperationPacket(
    typeof(BallistaMachineGunShootProjectileOperation), 
    typeof(BallistaMachineGunShootProjectilePacket.Converter))]
public class BallistaMachineGunShootProjectilePacket : Coop_Model_OperationPacket
{
    public int pi;
    public Vector3 sp;
    public Vector3 ep;

    public BallistaMachineGunShootProjectilePacket()
    {
        packet_type = PACKET_TYPE.BALLISTA_MACHINE_GUN_SHOOT_PROJECTILE;
    }

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var castedPacket = (BallistaMachineGunShootProjectilePacket)packet;
            var operation = new BallistaMachineGunShootProjectileOperation();
            // ToOperation copies the three values exactly as they arrived, with no range check on
            // the index and no validation of the points.
            operation.ProjectileIndex = castedPacket.pi;
            operation.StartPoint = castedPacket.sp;
            operation.EndPoint = castedPacket.ep;
            return operation;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var castedOperation = (BallistaMachineGunShootProjectileOperation)operation;
            var packet = new BallistaMachineGunShootProjectilePacket();
            packet.pi = castedOperation.ProjectileIndex;
            packet.sp = castedOperation.StartPoint;
            packet.ep = castedOperation.EndPoint;
            return packet;
        }
    }
}
