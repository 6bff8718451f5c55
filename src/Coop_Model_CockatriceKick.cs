/*
 * Converts a CockatriceKickOperation to and from a packet holding the kicked character's id. The
 * attribute registers the nested Converter for the pair. ToPacket reads AttackTarget.Id, and
 * ToOperation turns the id back into a character through StageObjectManager.
 */
using System;

[OperationPacketAttribute(typeof(CockatriceKickOperation), typeof(Coop_Model_CockatriceKick.Converter))]
public class Coop_Model_CockatriceKick : Coop_Model_OperationPacket
{
    public Coop_Model_CockatriceKick()
    {
        packet_type = PACKET_TYPE.COCKATRICE_KICK;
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
            Coop_Model_CockatriceKick obj = (Coop_Model_CockatriceKick)packet;
            CockatriceKickOperation op = new CockatriceKickOperation();
            op.AttackTarget = StageObjectManager.I.GetCharacter(obj.AttackTargetId);
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            CockatriceKickOperation ope = (CockatriceKickOperation)operation;
            Coop_Model_CockatriceKick obj = new Coop_Model_CockatriceKick();
            obj.AttackTargetId = ope.AttackTarget.Id;
            // AttackTarget has to be non-null, since only its Id goes into the packet and reading
            // Id on null throws.
            return obj;
        }
    }
}
