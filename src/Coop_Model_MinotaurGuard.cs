/*
 * Converts MinotaurGuardOperation to and from a network packet holding the Guard flag and the
 * target. The target is sent as its Id and looked up again through StageObjectManager on the
 * receiver.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of MinotaurGuardOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(MinotaurGuardOperation), typeof(Coop_Model_MinotaurGuard.Converter))]
public class Coop_Model_MinotaurGuard : Coop_Model_OperationPacket
{
    public Coop_Model_MinotaurGuard()
    {
        packet_type = PACKET_TYPE.MINOTAUR_GUARD;
    }

    public bool Guard;
    /// <summary>
    /// -1 marks no target; ToPacket writes it when target is null.
    /// </summary>
    public int targetId = -1;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_MinotaurGuard)packet;
            var op = new MinotaurGuardOperation();
            op.Guard = obj.Guard;
            // The receiver's GetCharacter decides the rebuilt target, so it is that side's
            // character with this id.
            op.target = StageObjectManager.I.GetCharacter(obj.targetId);
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (MinotaurGuardOperation)operation;
            var obj = new Coop_Model_MinotaurGuard();
            obj.Guard = ope.Guard;
            obj.targetId = ope.target != null ? ope.target.Id : -1;
            return obj;
        }
    }
}
