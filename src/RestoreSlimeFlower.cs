/*
 * Supplies the flower slime's restore parameters: a fresh SlimeParameter whose name key is the
 * flower slime's message name.
 */
using UnityEngine;

public class RestoreSlimeFlower : RestoreMonsterBase
{
	protected override void SetParameter()
	{
		Parameter = ScriptableObject.CreateInstance<SlimeParameter>();
		Parameter.NameKeyString = Message.Ingame_msg.NAME_SLIME_FLOWER.ToString();
	}
}
