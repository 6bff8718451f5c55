/*
 * Converts the wolf's bite wait operation to a packet that holds only the target's Id, and
 * rebuilds the target from that Id through StageObjectManager on the receiving side.
 */
using System;
using UnityEngine;

/// <summary>
/// Carries the black wolf's wait before a bite: only the target's id travels.
/// </summary>
[OperationPacketAttribute(typeof(WolfBiteWaitOperation), typeof(Coop_Model_WolfBiteWait.Converter))]
public class Coop_Model_WolfBiteWait : Coop_Model_OperationPacket
{
    public Coop_Model_WolfBiteWait()
    {
        packet_type = PACKET_TYPE.WOLF_BITE_WAIT;
    }

    public int ti;
    /// <summary>
    /// Reads and writes ti, and is used by both converter methods.
    /// </summary>
    public int TargetId
    {
        get { return this.ti; }
        set { this.ti = value; }
    }

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_WolfBiteWait)packet;
            var op = new WolfBiteWaitOperation();
            op.Target = StageObjectManager.I.GetCharacter(obj.TargetId);
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (WolfBiteWaitOperation)operation;
            var obj = new Coop_Model_WolfBiteWait();
            // The operation needs a Target here, because its Id is read without a null check.
            obj.TargetId = ope.Target.Id;
            return obj;
        }
    }
}
