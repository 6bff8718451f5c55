/*
 * Moves a mushroom jump attack between its operation form and a network packet. ToPacket sends
 * only the Target's Id, or -1 when Target is null. ToOperation looks the id up again with
 * StageObjectManager.I.GetCharacter, so the receiver gets its own instance of that character.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of MushroomJumpAttackOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(MushroomJumpAttackOperation), typeof(Coop_Model_MushroomJumpAttack.Converter))]
public class Coop_Model_MushroomJumpAttack : Coop_Model_OperationPacket
{
    public Coop_Model_MushroomJumpAttack()
    {
        packet_type = PACKET_TYPE.MUSHROOM_JUMP_ATTACK;
    }

    /// <summary>
    /// Starts at -1, the same value ToPacket writes for a missing target.
    /// </summary>
    public int TargetId = -1;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_MushroomJumpAttack)packet;
            var op = new MushroomJumpAttackOperation();
            op.Target = StageObjectManager.I.GetCharacter(obj.TargetId);
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (MushroomJumpAttackOperation)operation;
            var obj = new Coop_Model_MushroomJumpAttack();
            obj.TargetId = ope.Target != null ? ope.Target.Id : -1;
            return obj;
        }
    }
}
