/// <summary>
/// Packet kind PLAYER_ADD_COOP_POINTS: the co-op points a player's defeat of a character adds, told
/// to the other client by the client that controls the player.
/// </summary>
public class Coop_Model_PlayerAddCoopPoints : Coop_Model_Base
{
    public Coop_Model_PlayerAddCoopPoints()
    {
        packet_type = PACKET_TYPE.PLAYER_ADD_COOP_POINTS;
    }

    public int PlayerId = -1;
    public float Points;
}
