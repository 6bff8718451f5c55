/*
 * Converts a CockatricePetrifyExecuteOperation to and from a packet listing the character ids of
 * its targets. The attribute binds them to the nested Converter. ToPacket maps characters to ids
 * with Select, and ToOperation maps ids back to characters through StageObjectManager, keeping the
 * array order in both.
 */
using System;
using System.Linq;

[OperationPacketAttribute(typeof(CockatricePetrifyExecuteOperation), typeof(Coop_Model_CockatricePetrifyBreath.Converter))]
public class Coop_Model_CockatricePetrifyBreath : Coop_Model_OperationPacket
{
    public Coop_Model_CockatricePetrifyBreath()
    {
        packet_type = PACKET_TYPE.COCKATRICE_PETRIFY_BREATH;
    }

    public int[] ts;
    public int[] Targets
    {
        get { return this.ts; }
        set { this.ts = value; }
    }

    public class Converter : IOperationPacketConverter
    {
        public Converter()
        {
        }
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            Coop_Model_CockatricePetrifyBreath obj = (Coop_Model_CockatricePetrifyBreath)packet;
            CockatricePetrifyExecuteOperation op = new CockatricePetrifyExecuteOperation();
            // Targets must be non-null, or Select throws ArgumentNullException. For example,
            // Targets {4, 7} makes two GetCharacter calls in that order and yields a two-element
            // array.
            op.AttackTargetArray = obj.Targets.Select(id => StageObjectManager.I.GetCharacter(id)).ToArray();
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            CockatricePetrifyExecuteOperation ope = (CockatricePetrifyExecuteOperation)operation;
            Coop_Model_CockatricePetrifyBreath obj = new Coop_Model_CockatricePetrifyBreath();
            // AttackTargetArray must be non-null and hold no null entries, because Id is read from
            // each one.
            obj.Targets = ope.AttackTargetArray.Select(c => c.Id).ToArray();
            if (obj.Targets.Count() == 0)
            {
                obj.Targets = new int[0];
            }
            return obj;
        }
    }
}
