/*
 * Converts a CockatricePeckOperation to and from a packet that stores the peck target as a
 * character id. The nested Converter, bound by the attribute, writes AttackTarget.Id in ToPacket.
 * In ToOperation it looks that id up through StageObjectManager to restore the target.
 */
using System;

[OperationPacketAttribute(typeof(CockatricePeckOperation), typeof(Coop_Model_CockatricePeck.Converter))]
public class Coop_Model_CockatricePeck : Coop_Model_OperationPacket
{
    public Coop_Model_CockatricePeck()
    {
        packet_type = PACKET_TYPE.COCKATRICE_PECK;
    }

    public int ati;
    public int AttackTargetId
    {
        get { return this.ati; }
        set { this.ati = value; }
    }

    public class Converter : IOperationPacketConverter
    {
        public Converter()
        {
        }
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            Coop_Model_CockatricePeck obj = (Coop_Model_CockatricePeck)packet;
            CockatricePeckOperation op = new CockatricePeckOperation();
            // The character found for this id becomes AttackTarget as it is, and the result is not
            // checked here.
            op.AttackTarget = StageObjectManager.I.GetCharacter(obj.AttackTargetId);
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            CockatricePeckOperation ope = (CockatricePeckOperation)operation;
            Coop_Model_CockatricePeck obj = new Coop_Model_CockatricePeck();
            obj.AttackTargetId = ope.AttackTarget.Id;
            return obj;
        }
    }
}
