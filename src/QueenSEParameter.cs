/*
 * Holds queen sound path strings, including poison spread and summon sounds, and names its
 * character "Queen".
 */
using UnityEngine;

public class QueenSEParameter : AssetBundleSEParameter
{
	public string Queen_Idle;
	public string Queen_Damage;
	public string Queen_Die;
	public string Queen_SpreadPoison;
	public string Queen_Summon;

	public override string CHARA_NAME { get { return "Queen"; } }
}
