/// <summary>
/// Packet kind of a player's weapon change; it carries only the shared header.
/// </summary>
public class Coop_Model_PlayerWeaponTrans : Coop_Model_Base
{
    public Coop_Model_PlayerWeaponTrans()
    {
        packet_type = PACKET_TYPE.WEAPON_TRANS;
    }
}
