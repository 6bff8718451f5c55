/*
 * Converts a CockatricePetrifyPrepareOperation to and from a packet carrying one Vector3. The
 * nested Converter, bound by the attribute, maps the operation's AttackPoint onto the packet's
 * TargetPoint and back, so the two sides use different names for the same value.
 */
using System;
using UnityEngine;

[OperationPacketAttribute(typeof(CockatricePetrifyPrepareOperation), typeof(Coop_Model_CockatricePetrifyWait.Converter))]
public class Coop_Model_CockatricePetrifyWait : Coop_Model_OperationPacket
{
    public Coop_Model_CockatricePetrifyWait()
    {
        packet_type = PACKET_TYPE.COCKATRICE_PETRIFY_WAIT;
    }

    public Vector3 tp;
    public Vector3 TargetPoint
    {
        get { return this.tp; }
        set { this.tp = value; }
    }

    public class Converter : IOperationPacketConverter
    {
        public Converter()
        {
        }
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            Coop_Model_CockatricePetrifyWait obj = (Coop_Model_CockatricePetrifyWait)packet;
            CockatricePetrifyPrepareOperation op = new CockatricePetrifyPrepareOperation();
            // TargetPoint on the packet becomes AttackPoint on the operation. Renaming either side
            // means updating both converter methods.
            op.AttackPoint = obj.TargetPoint;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            CockatricePetrifyPrepareOperation ope = (CockatricePetrifyPrepareOperation)operation;
            Coop_Model_CockatricePetrifyWait obj = new Coop_Model_CockatricePetrifyWait();
            obj.TargetPoint = ope.AttackPoint;
            return obj;
        }
    }
}
