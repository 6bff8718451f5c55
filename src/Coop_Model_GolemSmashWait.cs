/*
 * Carries an array of Vector3 stone positions for a golem smash wait, passing the array between
 * GolemSmashWaitOperation and the packet in both directions.
 */
using UnityEngine;
using System;

[OperationPacketAttribute(typeof(GolemSmashWaitOperation), typeof(Coop_Model_GolemSmashWait.Converter))]
public class Coop_Model_GolemSmashWait : Coop_Model_OperationPacket
{
    /// <summary>
    /// Holds whatever array reference the setter receives; the setter stores it without copying, so
    /// later edits to that array show up here too.
    /// </summary>
    public Vector3[] sps;

    public Coop_Model_GolemSmashWait()
    {
        packet_type = PACKET_TYPE.GOLEM_SMASH_WAIT;
    }
    
    public Vector3[] StonePositions
    {
        get { return sps; }
        set { sps = value; }
    }
    
    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            // A null or empty array is passed along as it is.
            var coop_packet = (packet as Coop_Model_GolemSmashWait);
            var operation = new GolemSmashWaitOperation()
            {
                StonePositions = coop_packet.StonePositions,
            };
            return operation;
        }
        
        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = operation as GolemSmashWaitOperation;
            var packet = new Coop_Model_GolemSmashWait()
            {
                StonePositions = ope.StonePositions,
            };
            return packet;
        }
    }
}
