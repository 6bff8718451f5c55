/*
 * Maps a BatSonicAttackOperation onto a packet holding the attack target's character id, and back
 * again. The attribute ties the two types to the nested Converter. That converter writes
 * AttackTarget.Id when building the packet and asks StageObjectManager for the character with that
 * id when rebuilding the operation.
 */
using System;

[OperationPacketAttribute(typeof(BatSonicAttackOperation), typeof(Coop_Model_BatSonicAttack.Converter))]
public class Coop_Model_BatSonicAttack : Coop_Model_OperationPacket
{
    public Coop_Model_BatSonicAttack()
    {
        packet_type = PACKET_TYPE.BAT_SONIC_ATTACK;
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
            Coop_Model_BatSonicAttack obj = (Coop_Model_BatSonicAttack)packet;
            BatSonicAttackOperation op = new BatSonicAttackOperation();
            op.AttackTarget = StageObjectManager.I.GetCharacter(obj.AttackTargetId);
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            BatSonicAttackOperation ope = (BatSonicAttackOperation)operation;
            Coop_Model_BatSonicAttack obj = new Coop_Model_BatSonicAttack();
            // Only the id is carried, so AttackTarget has to be non-null when this runs or reading
            // Id throws.
            obj.AttackTargetId = ope.AttackTarget.Id;
            return obj;
        }
    }
}
