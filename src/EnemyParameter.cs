/*
 * Monster parameters for humanoid enemies, with model part paths and a name that GetName returns
 * instead of an empty string.
 */
using UnityEngine;

public class EnemyParameter : MonsterParameter
{
	/* 人型の敵キャラ用管理名 */
	public string CharacterName = string.Empty;

	public string HeadPath;
	public string BodyPath;
	public string WeaponPath;

	public override string GetName ()
	{
		return CharacterName;
	}
	
}
