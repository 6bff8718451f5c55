/*
 * Handles the mushroom's visual effects. It lists the effect names this character uses and keeps
 * the looping anger effects running between BeginAnger and EndAnger. It also fires one-shot
 * effects for jumping, landing and small-mushroom explosions. The stored anger array doubles as
 * the angry flag, so a repeated Begin or End call does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class Logic_Mushroom_Effect : Logic_Character_Effect
{
	EffectBase[] _angerEffects;

	/// <summary>
	/// Null means not angry; BeginAnger fills the array and EndAnger clears it.
	/// </summary>
	public bool IsAngry { get { return _angerEffects != null; } }
	
	protected override IEnumerable<string> UniqueEffects
	{
		get { 
			yield return Parameter.Mushroom_Idle;
			yield return Parameter.Mushroom_Idle_Moji;
			yield return Parameter.Mushroom_Hit;
			yield return Parameter.Mushroom_Swing;
			yield return Parameter.Mushroom_JumpWait;
			yield return Parameter.Mushroom_JumpMoji;
			yield return Parameter.Mushroom_DropMoji;
			yield return Parameter.Mushroom_SmallMushroomExplosion;
			yield return Parameter.Mushroom_Anger;
			yield return Parameter.Mushroom_AngerMoji;
		}
	}
	
	public void BeginAnger()
	{
		if( IsAngry ) return;
		
		_angerEffects = ActivateEffects( Parameter.Mushroom_Anger, Parameter.Mushroom_AngerMoji );
	}

	public void EndAnger()
	{
		if( !IsAngry ) return;
		
		// The array is cleared here, so IsAngry becomes false and a later BeginAnger will
		// restart the effects.
		DeactivateEffects( _angerEffects );
		_angerEffects = null;
	}
	
	public void Jump()
	{
		ActivateEffectOneShot( Parameter.Mushroom_JumpMoji );
	}
	
	public void Drop()
	{
		ActivateEffectOneShot( Parameter.Mushroom_Hit );
		ActivateEffectOneShot( Parameter.Mushroom_DropMoji );
	}
	
	public void SmallMushroomExlode( Vector3 position )
	{
		// The explosion plays at the given world position, not on the mushroom itself, and the
		// bomb sound follows.
		ActivateEffectOneShot( Parameter.Mushroom_SmallMushroomExplosion, position );

        Sounds.I.PlaySkillSE(Sounds.I.SkillSE.Skill_BombExpose);
    }
}
