/*
 * Tracks golem destruction. Every damage hit adds a fixed amount chosen by attack attribute,
 * ignoring the damage value. The running level is pushed to the golem as ZERO, ONE or TWO, and the
 * saved level is reapplied on restore.
 */
using UnityEngine;

[RestorableClass]
public class GolemDestructor : MonoBehaviour, ICharacterDamageHandler, IRestorationHandler
{
	private Golem _owner;
	
	[RestoreField("destruct_level")]
	public float _level;

	void ICharacterDamageHandler.OnCharacterDamage( CharacterBase target , int damage, AttackAttributes attackAttributes, CharacterBase attacker = null, DAMAGE_FLAGS flags = DAMAGE_FLAGS.NONE)
	{
		// The base step is 40/600 ≈ 0.067. Crush gives 0.267, so two Crush hits reach ONE (0.53)
		// and four reach TWO (1.07). Slash, Thrust and Magic give 0.033, Blow gives 0.013 and
		// other attributes add nothing.
		float dLevel = 40f / 600f;
		switch( attackAttributes )
		{
		case AttackAttributes.Crush: dLevel *= 4; break;
		case AttackAttributes.Slash:  dLevel *= 0.5f; break;
		case AttackAttributes.Thrust: dLevel *= 0.5f; break;
		case AttackAttributes.Magic:  dLevel *= 0.5f; break;
		case AttackAttributes.Blow:   dLevel *= 0.2f; break;
		default: dLevel *= 0.0f; break;
		}
		dLevel = Mathf.Min( dLevel, 1.0f );

		_level += dLevel;
		_owner.Operator.ExecuteOperations(new GolemDestructionLevelOperation
		{
			DestructionLevel = this.DestructionLevel
		});
	}

	public void OnRestored()
	{
		_owner.SetDestructionLevel( this.DestructionLevel );
	}

	public Golem.DESTRUCTION_LEVEL DestructionLevel
	{
		get
		{
			if ( _level >= 0.33f && _level < 1.0f )
			{
				return Golem.DESTRUCTION_LEVEL.ONE;
			}
			else if ( _level >= 1.0f )
			{
				return Golem.DESTRUCTION_LEVEL.TWO;
			}

			return Golem.DESTRUCTION_LEVEL.ZERO;
		}
	}

	public void ClearLevel()
	{
		_level = 0.0f;
	}

	private void Awake()
	{
		_owner = this.GetComponent<Golem>( true );
	}
}
