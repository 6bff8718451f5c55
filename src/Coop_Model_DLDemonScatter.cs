/*
 * Converts a DarkLightDemonScatterOperation to and from a packet holding a random seed and an
 * array of scatter positions. The nested Converter, bound by the attribute, copies the seed and
 * the array straight across. The operation's ScatterPositions corresponds to the packet's
 * Positions.
 */
using System;
using UnityEngine;

[OperationPacketAttribute(typeof(DarkLightDemonScatterOperation), typeof(Coop_Model_DLDemonScatter.Converter))]
public class Coop_Model_DLDemonScatter : Coop_Model_OperationPacket
{
    public Coop_Model_DLDemonScatter()
    {
        packet_type = PACKET_TYPE.DARK_LIGHT_DEMON_SCATTER;
    }

    public int rs;
    public int RandomSeed
    {
        get { return this.rs; }
        set { this.rs = value; }
    }

    public Vector3[] ps;
    public Vector3[] Positions
    {
        get { return this.ps; }
        set { this.ps = value; }
    }

    public class Converter : IOperationPacketConverter
    {
        public Converter()
        {
        }
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            Coop_Model_DLDemonScatter obj = (Coop_Model_DLDemonScatter)packet;
            DarkLightDemonScatterOperation op = new DarkLightDemonScatterOperation();
            // RandomSeed keeps the same name on both sides, unlike the positions that follow.
            op.RandomSeed = obj.RandomSeed;
            // The positions array is passed on as it is, with no length or null check made here.
            op.ScatterPositions = obj.Positions;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            DarkLightDemonScatterOperation ope = (DarkLightDemonScatterOperation)operation;
            Coop_Model_DLDemonScatter obj = new Coop_Model_DLDemonScatter();
            obj.RandomSeed = ope.RandomSeed;
            obj.Positions = ope.ScatterPositions;
            return obj;
        }
    }
}
