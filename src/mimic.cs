/*
 * Defines the mimic monster, which can shut itself to double its defense and reopens once enough
 * hits build up. The closed state lives both in the animator's Close bool and in _close. Both
 * _close and _attackedCount are restorable fields, and OnRestored calls Close again when the saved
 * flag was set. Each hit adds to AttackedCount according to its attribute, and reaching 1 opens
 * the mimic. The class also maps character types to model paths, supplies MimicAI, attaches the
 * animation event receiver on initialization, and gives the guard type its own skill resistance
 * and link skill values.
 */
using System.Collections.Generic;

[RestorableClass]
public class Mimic : Monster, ICharacterDamageHandler, IRestorationHandler
{
	private MimicAnimationEventReceiver _animationEventReceiver;
	
	/// <summary>
	/// Close and Open keep this flag in step with the animator's Close bool, so a restored save can
	/// rebuild the closed pose.
	/// </summary>
	[RestoreField( "close" )]
	protected bool _close = false;

	/// <summary>
	/// Hit build-up toward opening. It is saved, so partial progress survives a restore.
	/// </summary>
	[RestoreField( "attacked_count" )]
	protected float _attackedCount = 0f;

	/// <summary>
	/// Model names for each mimic and king mimic variant. Types that are not listed, such as
	/// MIMIC_GUARDS, fall back to the MIMIC entry in GetModelPath.
	/// </summary>
	private Dictionary< CHARA_TYPE, string > model_path = new Dictionary< CHARA_TYPE, string > {
		{CHARA_TYPE.MIMIC, "monster_Mimic"},
		{CHARA_TYPE.MIMIC_GOLD, "monster_mimic_gold"},
		{CHARA_TYPE.MIMIC_FIRE, "monster_mimic_fire"},
		{CHARA_TYPE.MIMIC_ICE, "monster_mimic_ice"},
		{CHARA_TYPE.MIMIC_AERO, "monster_mimic_aero"},
		{CHARA_TYPE.MIMIC_ELEC, "monster_mimic_elec"},
		{CHARA_TYPE.MIMIC_HOLY, "monster_mimic_holy"},
		{CHARA_TYPE.MIMIC_CHAOS, "monster_mimic_chaos"},
		{CHARA_TYPE.KING_MIMIC, "monster_king_mimic"},
		{CHARA_TYPE.KING_MIMIC_GOLD, "monster_king_mimic_gold"},
		{CHARA_TYPE.KING_MIMIC_FIRE, "monster_king_mimic_fire"},
		{CHARA_TYPE.KING_MIMIC_ICE, "monster_king_mimic_ice"},
		{CHARA_TYPE.KING_MIMIC_AERO, "monster_king_mimic_aero"},
		{CHARA_TYPE.KING_MIMIC_ELEC, "monster_king_mimic_elec"},
		{CHARA_TYPE.KING_MIMIC_HOLY, "monster_king_mimic_holy"},
		{CHARA_TYPE.KING_MIMIC_CHAOS, "monster_king_mimic_chaos"}
	};

	public void OnRestored()
	{
		if ( _close )
			Close();
	}

	protected override void Init( CharacterParameter param )
	{
		base.Init( param );
	}

	public MimicAnimationEventReceiver AnimationEventReceiver
	{
		get { return _animationEventReceiver; }
	}

	public bool IsClosed
	{
		// Reads the animator bool rather than _close, so it reflects whatever Close and Open last
		// set on the animator.
		get { return CacheAnimator.GetBool( AnimatorHashes.GetHash( "Close" ) ); }
	}

	public bool IsBreakable
	{
		// A single Crush hit reaches the threshold, and so do three hits of another non-magic
		// attribute (3 × 0.35 = 1.05).
		get { return AttackedCount >= 1f; }
	}
	public float AttackedCount
	{
		get { return _attackedCount; }
		private set { _attackedCount = value; }
	}
	
	public override float KnockBackWeight { get { return 2.0f; } }
	public override float CameraDistance { get { return 12f; } }
	public override string AnimatorControllerPath { get { return null; } }

	public override string GetModelPath( CHARA_TYPE char_type )
	{
		string path = string.Empty;
		if ( model_path.TryGetValue( char_type, out path ) )
		{
			return path;
		}
		else
		{
			// Unknown types get the plain mimic model instead of failing the lookup.
			return model_path[ CHARA_TYPE.MIMIC ];
		}
	}
	public MimicSEParameter SEParam { get { return (MimicSEParameter)this.monster_separameter; } }

	public override ICharacterAI AddAI()
	{
		var ai = GetComponent<MimicAI>();
		if ( ai != null )
			return ai;

		return gameObject.AddComponent<MimicAI>();
	}

	public override int LinkSkillResist
	{
		get
		{
			// The guard type takes its link skill value from parameter slot BraveSkillRate, which
			// defaults to 0.
			if ( CharacterType == CHARA_TYPE.MIMIC_GUARDS )
				return GetParameter( AttackNumbers.BraveSkillRate, 0 );
			return base.LinkSkillResist;
		}
	}

	public override BattleCharacterStats GetStats()
	{
		BattleCharacterStats result = base.GetStats();
		if ( IsClosed )
		{
			// While closed, defense doubles; for example, 40 becomes 80.
			result.Defense = result.Defense * 2f;
		}

		if ( CharacterType == CHARA_TYPE.MIMIC_GUARDS )
		{
			// SkillResist is a percentage cut to skill damage. With the default 99, skill damage
			// is multiplied by (100 - 99) / 100 = 0.01.
			result.SkillDmgMultiplier = (100 - GetParameter( AttackNumbers.SkillResist, 99 )) / 100f;
		}
		return result;
	}

	public void OnCharacterDamage( CharacterBase target, int damage, AttackAttributes attackAttributes, CharacterBase attacker = null, DAMAGE_FLAGS flags = DAMAGE_FLAGS.NONE )
	{
		// The hit sound changes with the closed state: Closed_Damage when shut, Damage when open.
		Singleton<Sounds>.I.PlaySE( this.SEParam.GetClip( ( !this.IsClosed ) ? this.SEParam.Damage : this.SEParam.Closed_Damage ), 1f, 1f, false, null );
		
		switch ( attackAttributes )
		{
			case AttackAttributes.Crush:
				// Crush sets the count straight to 1, so it opens the mimic whatever the earlier
				// count was.
				AttackedCount = 1f;
				break;
			case AttackAttributes.Magic:
				AttackedCount += 0.2f;
				break;
			// Hits with no attribute add nothing toward opening.
			case AttackAttributes.None:
				break;
			default:
				AttackedCount += 0.35f;
				break;
		}

		// This method never resets the count, so once it reaches 1 every later hit calls Open
		// again until ClearAttackedCount runs.
		if ( IsBreakable )
		{
			Open();
		}
	}

	public void ClearAttackedCount()
	{
		AttackedCount = 0f;
	}

	public void Close()
	{
		// The sound is delayed by 0.1 seconds, while the animator bool changes immediately.
		this.InvokeAfterSeconds( 0.1f, delegate
		{
			Singleton<Sounds>.I.PlaySE( this.SEParam.GetClip( this.SEParam.Close ), 1f, 1f, false, null );
		} );
		this.CacheAnimator.SetBool( AnimatorHashes.GetHash( "Close" ), true );
		_close = true;
	}

	public void Open()
	{
		this.InvokeAfterSeconds( 0.1f, delegate
		{
			Singleton<Sounds>.I.PlaySE( this.SEParam.GetClip( this.SEParam.Open ), 1f, 1f, false, null );
		} );
		this.CacheAnimator.SetBool( AnimatorHashes.GetHash( "Close" ), false );
		_close = false;
	}

	protected override void OnInitialized( System.EventArgs e )
	{
		// Attached to the model's GameObject, so AnimationEventReceiver is set once initialization
		// has run.
		_animationEventReceiver = Model.gameObject.AddComponent<MimicAnimationEventReceiver>();
		base.OnInitialized( e );
	}
	
	/// <summary>
	/// Element attack power reads the ElementRate slot of the attack-number parameters.
	/// </summary>
	protected override int ElementRateIndex { get { return AttackNumbers.ElementRate; } }

	/// <summary>
	/// Indices into the mimic's attack-number parameters, read through GetParameter and
	/// ElementRateIndex.
	/// </summary>
	public static class AttackNumbers
	{
		public const int Charge = 0;
		public const int ElementRate = 1;
		public const int ScaleRate = 2;
		public const int SkillResist = 3;
		public const int BraveSkillRate = 4;
	}
}
