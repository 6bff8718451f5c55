/*
 * Holds shared colors for the player, co-op friends, friendly NPCs, enemies and non-objective
 * targets as static, assignable fields.
 */
using UnityEngine;

public class ColorConstants : MonoBehaviour
{
	public static Color PLAYER_COLOR = new Color(0.12f, 0.94f, 0.99f, 1f);
	public static Color COOP_FRIEND_COLOR = Color.yellow;
	public static Color FRIENDLY_NPC_COLOR = new Color(0.12f, 1, 0.0f, 1);
	public static Color ENEMY_COLOR = new Color(1, 0.09f, 0.14f, 1f);
	public static Color NON_OBJECTIVE_COLOR = new Color(1, 1, 1, 1);	
}
