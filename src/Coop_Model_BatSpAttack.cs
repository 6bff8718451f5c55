/*
 * Converts a BatSpAttackOperation to and from a packet whose one value is the target's character
 * id. The attribute binds the pair to the nested Converter, which reads AttackTarget.Id on the way
 * into the packet. On the way out it resolves that id through StageObjectManager.
 */
using System;

[OperationPacketAttribute(typeof(BatSpAttackOperation), typeof(Coop_Model_BatSpAttack.Converter))]
public class Coop_Model_BatSpAttack : Coop_Model_OperationPacket
{
    public Coop_Model_BatSpAttack()
    {
        packet_type = PACKET_TYPE.BAT_SP_ATTACK;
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
            Coop_Model_BatSpAttack obj = (Coop_Model_BatSpAttack)packet;
            BatSpAttackOperation op = new BatSpAttackOperation();
            // Whatever GetCharacter returns for this id becomes the target, and no check on the
            // result is made here.
            op.AttackTarget = StageObjectManager.I.GetCharacter(obj.AttackTargetId);
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            BatSpAttackOperation ope = (BatSpAttackOperation)operation;
            Coop_Model_BatSpAttack obj = new Coop_Model_BatSpAttack();
            obj.AttackTargetId = ope.AttackTarget.Id;
            return obj;
        }
    }
}
