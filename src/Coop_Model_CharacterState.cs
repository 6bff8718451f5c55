/*
 * Converts a character state change to and from a packet that holds the
 * Logic_Character_State.STATE value as a plain int. The nested Converter, bound to
 * CharacterStateOperation by the attribute, casts the enum to int in ToPacket and back to the enum
 * in ToOperation.
 */
using System;

[OperationPacketAttribute(typeof(CharacterStateOperation), typeof(Coop_Model_CharacterState.Converter))]
public class Coop_Model_CharacterState : Coop_Model_OperationPacket
{
    public Coop_Model_CharacterState()
    {
        packet_type = PACKET_TYPE.CHARACTER_STATE;
    }

    public int st;
    public int State
    {
        get { return this.st; }
        set { this.st = value; }
    }

    public class Converter : IOperationPacketConverter
    {
        public Converter()
        {
        }
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            Coop_Model_CharacterState obj = (Coop_Model_CharacterState)packet;
            CharacterStateOperation op = new CharacterStateOperation();
            // Casting an int to an enum never fails, so a value with no matching STATE member
            // passes through unchecked. For example, 3 becomes (STATE)3 whether or not that value
            // is defined.
            op.State = (Logic_Character_State.STATE)obj.State;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            CharacterStateOperation ope = (CharacterStateOperation)operation;
            Coop_Model_CharacterState obj = new Coop_Model_CharacterState();
            obj.State = (int)ope.State;
            return obj;
        }
    }
}
