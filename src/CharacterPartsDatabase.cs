/*
 * Asset that holds three string lists, one each for heads, bodies and weapons.
 */
using UnityEngine;

public class CharacterPartsDatabase : ScriptableObject {
	
	public string[] head_array;
	public string[] body_array;
	public string[] weapon_array;
}
