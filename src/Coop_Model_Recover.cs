/*
 * Moves a recovery operation to and from its network packet by copying the receiver id, amount and
 * ShowNumber flag unchanged in both directions.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of RecoverOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(RecoverOperation), typeof(Coop_Model_Recover.Converter))]
public class Coop_Model_Recover : Coop_Model_OperationPacket
{
    public Coop_Model_Recover()
    {
        packet_type = PACKET_TYPE.RECOVER;
    }

    /// <summary>
    /// Copied as a raw id and never resolved to a character by this converter. It has no -1
    /// default, so an unset value is 0.
    /// </summary>
    public int RecieverId;
    public int RecoverValue;
    public bool ShowNumber;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_Recover)packet;
            var op = new RecoverOperation();
            op.RecieverId = obj.RecieverId;
            op.RecoverValue = obj.RecoverValue;
            op.ShowNumber = obj.ShowNumber;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (RecoverOperation)operation;
            var obj = new Coop_Model_Recover();
            obj.RecieverId = ope.RecieverId;
            obj.RecoverValue = ope.RecoverValue;
            obj.ShowNumber = ope.ShowNumber;
            return obj;
        }
    }
}
