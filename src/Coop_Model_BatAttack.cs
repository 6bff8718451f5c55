/*
 * Converts a BatAttackOperation to and from a packet that holds only the target's character id.
 * The attribute pairs the operation type with the nested Converter. Its ToPacket stores
 * AttackTarget.Id, and its ToOperation looks that id back up through StageObjectManager.
 */
using System;

[OperationPacketAttribute(typeof(BatAttackOperation), typeof(Coop_Model_BatAttack.Converter))]
public class Coop_Model_BatAttack : Coop_Model_OperationPacket
{
    public Coop_Model_BatAttack()
    {
        packet_type = PACKET_TYPE.BAT_ATTACK;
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
            Coop_Model_BatAttack obj = (Coop_Model_BatAttack)packet;
            BatAttackOperation op = new BatAttackOperation();
            op.AttackTarget = StageObjectManager.I.GetCharacter(obj.AttackTargetId);
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            BatAttackOperation ope = (BatAttackOperation)operation;
            Coop_Model_BatAttack obj = new Coop_Model_BatAttack();
            // AttackTarget must be set before this runs, because a null target throws here when
            // its Id is read.
            obj.AttackTargetId = ope.AttackTarget.Id;
            return obj;
        }
    }
}
