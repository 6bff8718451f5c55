/*
 * Moves the start of a player's link skill between its operation form and a network packet. The
 * player travels as its Id, and on receipt the skill is taken from that player's LinkSkillBase
 * component, not from the packet. The wrapped movement travels as its own packet, combo link or
 * running rebound, picked by IsComboLink.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of PlayerStartLinkSkillOperation: the ally travels as its id (its link skill is
/// the one it carries), the movement it wraps as the packet of its own kind.
/// </summary>
[OperationPacketAttribute(typeof(PlayerStartLinkSkillOperation), typeof(Coop_Model_PlayerStartLinkLSkill.Converter))]
public class Coop_Model_PlayerStartLinkLSkill : Coop_Model_OperationPacket
{
    public Coop_Model_PlayerStartLinkLSkill()
    {
        packet_type = PACKET_TYPE.PLAYER_START_LINKSKILL;
    }

    public int CharacterId = -1;
    public bool IsComboLink;
    public Coop_Model_PlayerStartComboLink ComboLink;
    public Coop_Model_PlayerStartRunningRebound RunningRebound;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_PlayerStartLinkLSkill)packet;
            var op = new PlayerStartLinkSkillOperation();
            op.Character = StageObjectManager.I.GetCharacter(obj.CharacterId) as Player;
            // A missing or non-Player character leaves both Character and Skill null.
            op.Skill = op.Character != null ? op.Character.GetComponent<LinkSkillBase>() : null;
            op.IsComboLink = obj.IsComboLink;
            // Only the field that IsComboLink names is read, and that field must be non-null.
            op.Other = obj.IsComboLink ? obj.ComboLink.ToOperation() : obj.RunningRebound.ToOperation();
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (PlayerStartLinkSkillOperation)operation;
            var obj = new Coop_Model_PlayerStartLinkLSkill();
            obj.CharacterId = ope.Character != null ? ope.Character.Id : -1;
            obj.IsComboLink = ope.IsComboLink;
            // The as casts below fill at most one field and leave the other null.
            var other = Coop_Model_OperationPacket.ToPacket(ope.Other);
            obj.ComboLink = other as Coop_Model_PlayerStartComboLink;
            obj.RunningRebound = other as Coop_Model_PlayerStartRunningRebound;
            return obj;
        }
    }
}
