/*
 * Moves a queen's poison spread between its operation form and a network packet. AttackTarget is
 * sent as its Id, or -1 when there is none, and is looked up again through
 * StageObjectManager.I.GetCharacter.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of QueenSpreadPoisonOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(QueenSpreadPoisonOperation), typeof(Coop_Model_QueenSpreadPoison.Converter))]
public class Coop_Model_QueenSpreadPoison : Coop_Model_OperationPacket
{
    public Coop_Model_QueenSpreadPoison()
    {
        packet_type = PACKET_TYPE.QUEEN_SPREAD_POISON;
    }

    public int AttackTargetId = -1;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_QueenSpreadPoison)packet;
            var op = new QueenSpreadPoisonOperation();
            // The receiver resolves the id in its own stage, so the result depends on a character
            // existing there under the same id.
            op.AttackTarget = StageObjectManager.I.GetCharacter(obj.AttackTargetId);
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (QueenSpreadPoisonOperation)operation;
            var obj = new Coop_Model_QueenSpreadPoison();
            obj.AttackTargetId = ope.AttackTarget != null ? ope.AttackTarget.Id : -1;
            return obj;
        }
    }
}
