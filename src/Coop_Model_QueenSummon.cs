/*
 * Moves a queen's summon between its operation form and a network packet. The only payload is the
 * attack target, sent as its Id or -1 when null and resolved back with
 * StageObjectManager.I.GetCharacter.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of QueenSummonOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(QueenSummonOperation), typeof(Coop_Model_QueenSummon.Converter))]
public class Coop_Model_QueenSummon : Coop_Model_OperationPacket
{
    public Coop_Model_QueenSummon()
    {
        packet_type = PACKET_TYPE.QUEEN_SUMMON;
    }

    /// <summary>
    /// Stays -1 unless ToPacket finds a target, so a packet built without one carries -1.
    /// </summary>
    public int AttackTargetId = -1;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_QueenSummon)packet;
            var op = new QueenSummonOperation();
            op.AttackTarget = StageObjectManager.I.GetCharacter(obj.AttackTargetId);
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (QueenSummonOperation)operation;
            var obj = new Coop_Model_QueenSummon();
            obj.AttackTargetId = ope.AttackTarget != null ? ope.AttackTarget.Id : -1;
            return obj;
        }
    }
}
