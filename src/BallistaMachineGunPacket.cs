/*
 * Converts a ballista machine-gun operation to and from its packet. The projectile provider type
 * is sent as text in ppt, and the random seed is copied unchanged in rs.
 */
using System;
using UnityEngine;

[OperationPacket(
    typeof(BallistaMachineGunOperation), 
    typeof(BallistaMachineGunPacket.Converter))]
public class BallistaMachineGunPacket : Coop_Model_OperationPacket
{
    public string ppt;
    public int rs;

    public BallistaMachineGunPacket()
    {
        packet_type = PACKET_TYPE.BALLISTA_MACHINE_GUN;
    }

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var castedPacket = (BallistaMachineGunPacket)packet;
            var operation = new BallistaMachineGunOperation();
            operation.ProjectileProviderType = TypeHelper.GetType(castedPacket.ppt, false);
            operation.RandomSeed = castedPacket.rs;
            return operation;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var castedOperation = (BallistaMachineGunOperation)operation;
            var packet = new BallistaMachineGunPacket();
	        // Type.ToString yields the namespace-qualified name without the assembly, and that
	        // text is what TypeHelper.GetType must resolve on the receiving side.
	        packet.ppt = castedOperation.ProjectileProviderType.ToString();
            packet.rs = castedOperation.RandomSeed;
            return packet;
        }
    }
}
