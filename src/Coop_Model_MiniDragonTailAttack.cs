/*
 * Carries any number of tail attack targets as an int array of character ids. The converter maps
 * ids to characters through StageObjectManager and characters back to their Id, keeping array
 * order both ways.
 */
using UnityEngine;
using System;
using System.Linq;

[OperationPacketAttribute(typeof(MiniDragonTailAttackOperation), typeof(Coop_Model_MiniDragonTailAttack.Converter))]
public class Coop_Model_MiniDragonTailAttack : Coop_Model_OperationPacket
{
    public int[] ts;

    public Coop_Model_MiniDragonTailAttack()
    {
        packet_type = PACKET_TYPE.MINI_DRAGON_TAIL_ATTACK;
    }
    
    public int[] Targets
    {
        get { return ts; }
        set { ts = value; }
    }
    
    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            // For ids [3, 7], the result is a two-element array of the characters found for 3 and
            // 7, in that order; an empty array gives an empty one, and a null Targets makes Select
            // throw.
            var coop_packet = (packet as Coop_Model_MiniDragonTailAttack);
            var operation = new MiniDragonTailAttackOperation()
            {
                Targets = coop_packet.Targets.Select(id => StageObjectManager.I.GetCharacter(id)).ToArray(),
            };
            return operation;
        }
        
        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = operation as MiniDragonTailAttackOperation;
            var packet = new Coop_Model_MiniDragonTailAttack()
            {
                Targets = ope.Targets.Select(c => c.Id).ToArray(),
            };
            return packet;
        }
    }
}
