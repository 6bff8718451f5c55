/*
 * Moves the start of a player attack between its operation form and a network packet. The main
 * target is sent as its Id, or -1 when it is absent, and HitNormal is copied as is.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of PlayerStartAttackOperation: the main target travels as its id and is looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(PlayerStartAttackOperation), typeof(Coop_Model_PlayerStartAttack.Converter))]
public class Coop_Model_PlayerStartAttack : Coop_Model_OperationPacket
{
    public Coop_Model_PlayerStartAttack()
    {
        packet_type = PACKET_TYPE.PLAYER_START_ATTACK;
    }

    /// <summary>
    /// -1 stands for no main target.
    /// </summary>
    public int MainTargetId = -1;
    public Vector3 HitNormal;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_PlayerStartAttack)packet;
            var op = new PlayerStartAttackOperation();
            // The lookup uses GetStageObject rather than GetCharacter, so the main target may be
            // any stage object, not only a character.
            op.MainTarget = StageObjectManager.I.GetStageObject(obj.MainTargetId);
            op.HitNormal = obj.HitNormal;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (PlayerStartAttackOperation)operation;
            var obj = new Coop_Model_PlayerStartAttack();
            obj.MainTargetId = ope.MainTarget != null ? ope.MainTarget.Id : -1;
            obj.HitNormal = ope.HitNormal;
            return obj;
        }
    }
}
