/*
 * Converts a CockatriceTailOperation to and from a packet that lists the hit characters as an int
 * array of ids. The nested Converter, bound by the attribute, projects each character to its Id in
 * ToPacket. In ToOperation it resolves each id through StageObjectManager, keeping the order of
 * the array.
 */
using System;
using System.Linq;

[OperationPacketAttribute(typeof(CockatriceTailOperation), typeof(Coop_Model_CockatriceTail.Converter))]
public class Coop_Model_CockatriceTail : Coop_Model_OperationPacket
{
    public Coop_Model_CockatriceTail()
    {
        packet_type = PACKET_TYPE.COCKATRICE_TAIL;
    }

    public int[] ts;
    public int[] Targets
    {
        get { return this.ts; }
        set { this.ts = value; }
    }

    public class Converter : IOperationPacketConverter
    {
        public Converter() { }

        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            Coop_Model_CockatriceTail obj = (Coop_Model_CockatriceTail)packet;
            CockatriceTailOperation op = new CockatriceTailOperation();
            // A null Targets makes Select throw ArgumentNullException, and each id costs one
            // GetCharacter call.
            op.AttackTargetArray = obj.Targets.Select(id => StageObjectManager.I.GetCharacter(id)).ToArray();
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            CockatriceTailOperation ope = (CockatriceTailOperation)operation;
            Coop_Model_CockatriceTail obj = new Coop_Model_CockatriceTail();
            // AttackTargetArray must be non-null with no null entries, since c.Id is read for each
            // one. An empty array gives an empty Targets.
            obj.Targets = ope.AttackTargetArray.Select(c => c.Id).ToArray();
            if (obj.Targets.Count() == 0)
            {
                obj.Targets = new int[0];
            }
            return obj;
        }
    }
}
