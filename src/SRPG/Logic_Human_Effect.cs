/*
 * Plays hit and death effects for human characters. The hit and death keys are exposed through
 * UniqueEffects. AttackEffect plays the hit at a given position, while DieEffect and the
 * OnCharacterDie callback both play the death effect; the attack and damage callbacks do nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace SRPG
{
	public class Logic_Human_Effect : Logic_Character_Effect, ICharacterStatusObserver, IComponentInterface
	{
		//エフェクト再生用のインデックス
		protected override IEnumerable<string> UniqueEffects
		{
			get
			{
				yield return Parameter.Human_Hit;
				yield return Parameter.Human_Die;
			}
		}

		//攻撃受けたときのエフェクト
		public void AttackEffect (Vector3 position)
		{
			ActivateEffectOneShot (Parameter.Human_Hit, position);
		}

		//死亡時エフェクト
		public void DieEffect ()
		{
			ActivateEffectOneShot (Parameter.Human_Die);
		}

		#region ICharacterStatusObserver implementation

		public void OnCharacterAttacked (CharacterBase attacker, int attackNumber)
		{
		}

		public void OnCharacterDamage (CharacterBase target, int damage)
		{
		}

		public void OnCharacterDie (CharacterBase target)
		{
			ActivateEffectOneShot (Parameter.Human_Die);
		}

		#endregion
	}
}
