/*
 * Moves the start of a player combo link to and from its network packet by copying direction,
 * speed, distance and hit id one to one. The link skill packet also carries it nested as its
 * ComboLink field.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of PlayerStartComboLinkOperation: the ally hit travels as its id.
/// </summary>
[OperationPacketAttribute(typeof(PlayerStartComboLinkOperation), typeof(Coop_Model_PlayerStartComboLink.Converter))]
public class Coop_Model_PlayerStartComboLink : Coop_Model_OperationPacket
{
    public Coop_Model_PlayerStartComboLink()
    {
        packet_type = PACKET_TYPE.PLAYER_START_COMBOLINK;
    }

    public Vector3 NewDirection;
    public float NewSpeed;
    public float Distance;
    /// <summary>
    /// Unlike the ids in other packets, this one is never turned into a character by the converter:
    /// the operation receives the raw id, which is -1 by default.
    /// </summary>
    public int HitCharaId = -1;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_PlayerStartComboLink)packet;
            var op = new PlayerStartComboLinkOperation();
            op.NewDirection = obj.NewDirection;
            op.NewSpeed = obj.NewSpeed;
            op.Distance = obj.Distance;
            op.HitCharaId = obj.HitCharaId;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (PlayerStartComboLinkOperation)operation;
            var obj = new Coop_Model_PlayerStartComboLink();
            obj.NewDirection = ope.NewDirection;
            obj.NewSpeed = ope.NewSpeed;
            obj.Distance = ope.Distance;
            obj.HitCharaId = ope.HitCharaId;
            return obj;
        }
    }
}
