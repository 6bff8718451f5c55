/*
 * Sends a Golem.DESTRUCTION_LEVEL as its underlying int in dl. The converter casts the int to the
 * enum on receipt and back to int when building a packet. There is no property wrapper, so dl is
 * read and written directly.
 */
using UnityEngine;
using System;

[OperationPacketAttribute(typeof(GolemDestructionLevelOperation), typeof(Coop_Model_GolemDestructionLevel.Converter))]
public class Coop_Model_GolemDestructionLevel : Coop_Model_OperationPacket
{
    public int dl;

    public Coop_Model_GolemDestructionLevel()
    {
        packet_type = PACKET_TYPE.GOLEM_DESTRUCTION_LEVEL;
    }
    
    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            // Casting an int to an enum never fails in C#, so a value outside the defined levels
            // passes through as that raw number.
            var coop_packet = (packet as Coop_Model_GolemDestructionLevel);
            var operation = new GolemDestructionLevelOperation()
            {
                DestructionLevel = (Golem.DESTRUCTION_LEVEL)coop_packet.dl,
            };
            return operation;
        }
        
        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = operation as GolemDestructionLevelOperation;
            var packet = new Coop_Model_GolemDestructionLevel()
            {
                dl = (int)ope.DestructionLevel,
            };
            return packet;
        }
    }
}
