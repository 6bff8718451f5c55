/*
 * Converts a DarkLightDemonEnergyBallOperation to and from a packet that carries the target
 * character's id. The attribute binds the nested Converter to that operation. ToPacket writes
 * Target.Id, and ToOperation restores Target by looking the id up through StageObjectManager.
 */
using System;

[OperationPacketAttribute(typeof(DarkLightDemonEnergyBallOperation), typeof(Coop_Model_DLDemonEnergyBall.Converter))]
public class Coop_Model_DLDemonEnergyBall : Coop_Model_OperationPacket
{
    public Coop_Model_DLDemonEnergyBall()
    {
        packet_type = PACKET_TYPE.DARK_LIGHT_DEMON_ENERGY_BALL;
    }

    /// <summary>
    /// Unlike packets such as Coop_Model_BatAttack, the field behind this id is private and
    /// explicitly zeroed, so only the targetID property exposes it.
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
            Coop_Model_DLDemonEnergyBall obj = (Coop_Model_DLDemonEnergyBall)packet;
            DarkLightDemonEnergyBallOperation op = new DarkLightDemonEnergyBallOperation();
            op.Target = StageObjectManager.I.GetCharacter(obj.targetID);
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            DarkLightDemonEnergyBallOperation ope = (DarkLightDemonEnergyBallOperation)operation;
            Coop_Model_DLDemonEnergyBall obj = new Coop_Model_DLDemonEnergyBall();
            // Target must be non-null here, or reading its Id throws.
            obj.targetID = ope.Target.Id;
            return obj;
        }
    }
}
