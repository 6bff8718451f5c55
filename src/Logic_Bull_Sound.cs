/*
 * Bull sound logic. It caches the owner as a Bull in Init and reads the idle, damage, die and
 * attack clip names from its SE parameters. PlaySE plays a clip from the monster's own SE table,
 * or falls back to playing the name as a battle SE.
 */
using UnityEngine;


public class Logic_Bull_Sound : Logic_Monster_Sound
{
	Bull owner_bull;
	public override void Init (CharacterParameter parameter)
	{
		base.Init (parameter);
		// The SE properties below dereference this cast, so they work only after Init.
		owner_bull = (Bull)Owner;
	}

	protected override string IdleSE {
		get {
			return owner_bull.SEParam.Bull_Idle;
		}
	}
	protected override string DamageSE {
		get {
			return owner_bull.SEParam.Bull_Damage;
		}
	}
	protected override string DieSE {
		get {
			return owner_bull.SEParam.Bull_Die;
		}
	}
	public void AttackSE() {
		PlaySE (owner_bull.SEParam.Bull_Attack);
	}

	public override void PlaySE (string path)
	{
		var masterTable = Owner as Monster;
		// A non-Monster owner plays nothing.
		if (masterTable != null)
		{
			var clip = masterTable.SEParam.GetClip(path);
			// A clip missing from the monster's table makes the path go to PlayBattleSE instead.
			if(clip != null)
			{
				Singleton<Sounds>.I.PlaySE(masterTable.SEParam.GetClip(path));
			}
			else
			{
				Singleton<Sounds>.I.PlayBattleSE(path);
			}	
		}
	}
}
