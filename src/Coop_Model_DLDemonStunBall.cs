/*
 * Converts a DarkLightDemonStunBallOperation to and from a packet whose only value is the target's
 * character id. The nested Converter, registered by the attribute, writes Target.Id in ToPacket.
 * In ToOperation it turns the id back into a character through StageObjectManager.
 */
using System;

[OperationPacketAttribute(typeof(DarkLightDemonStunBallOperation), typeof(Coop_Model_DLDemonStunBall.Converter))]
public class Coop_Model_DLDemonStunBall : Coop_Model_OperationPacket
{
    public Coop_Model_DLDemonStunBall()
    {
        packet_type = PACKET_TYPE.DARK_LIGHT_DEMON_STUN_BALL;
    }

    /// <summary>
    /// The field is private and starts at 0, so targetID is the only way to read or set it.
    /// </summary>
    private int tid = 0;
    public int targetID {
        get { return this.tid; }
        set { this.tid = value; }
    }

    public class Converter : IOperationPacketConverter
    {
        public Converter()
        {
        }
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            Coop_Model_DLDemonStunBall obj = (Coop_Model_DLDemonStunBall)packet;
            DarkLightDemonStunBallOperation op = new DarkLightDemonStunBallOperation();
            op.Target = StageObjectManager.I.GetCharacter(obj.targetID);
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            DarkLightDemonStunBallOperation ope = (DarkLightDemonStunBallOperation)operation;
            Coop_Model_DLDemonStunBall obj = new Coop_Model_DLDemonStunBall();
            // Target must be non-null, since its Id is the only thing kept from the operation.
            obj.targetID = ope.Target.Id;
            return obj;
        }
    }
}
