/*
 * Converts the wolf bite operation to a packet that holds only the target's Id, and rebuilds it by
 * looking the character up through StageObjectManager.
 */
using System;
using UnityEngine;

/// <summary>
/// Carries the black wolf's bite: only the target's id travels.
/// </summary>
[OperationPacketAttribute(typeof(WolfBiteOperation), typeof(Coop_Model_WolfBite.Converter))]
public class Coop_Model_WolfBite : Coop_Model_OperationPacket
{
    public Coop_Model_WolfBite()
    {
        packet_type = PACKET_TYPE.WOLF_BITE;
    }

    public int ti;
    /// <summary>
    /// Reads and writes ti; both converter methods use this name.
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
            var obj = (Coop_Model_WolfBite)packet;
            var op = new WolfBiteOperation();
            op.Target = StageObjectManager.I.GetCharacter(obj.TargetId);
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (WolfBiteOperation)operation;
            var obj = new Coop_Model_WolfBite();
            // Target must be set on the operation before conversion, because its Id is read with
            // no check.
            obj.TargetId = ope.Target.Id;
            return obj;
        }
    }
}
