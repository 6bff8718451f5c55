/*
 * Chooses and runs the idle particle effect for slime-type characters. When the owner carries an
 * effect asset bundle, the idle path comes from GetEffectPath("Idle"), and PrepareEffect registers
 * the bundle's "Idle" prefab under that same path with the EffectManager. Without a bundle, the
 * character type picks a built-in path, or null. Init starts an EffectSession on that path when
 * one exists, and OnDisable ends it. Hits use the shared slime hit effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class Logic_Slime_Effect : Logic_Character_Effect
{
	public override string RunEffect => Parameter.Slime_Run;

	public EffectSession IdleEffect { get; private set; }

	protected override IEnumerable<string> UniqueEffects
	{
		get
		{
			yield return Parameter.Slime_Idle;
			yield return Parameter.Slime_Idle_Poison;
			yield return Parameter.Slime_Hit;
			yield return Parameter.Slime_Run;
			// Listed with the fixed effects, so the bundle or per-type idle path counts as unique
			// too; it is null for types that map to no idle effect.
			yield return IdleEffectPath;
		}
	}

	public string IdleEffectPath
	{
		get
		{
			// The bundle check comes first, so the type switch below only applies to characters
			// without an effect bundle.
			if (Owner.EffectAssetBundle != null)
			{
				return GetEffectPath("Idle");
			}
			switch (Owner.Parameter.CharaType)
			{
			case CHARA_TYPE.GOLD_SLIME:
			case CHARA_TYPE.KING_GOLD_SLIME:
				return Parameter.Slime_Idle_Gold;
			case CHARA_TYPE.SILVER_SLIME:
			case CHARA_TYPE.KING_SILVER_SLIME:
				return Parameter.Slime_Idle_Silver;
			case CHARA_TYPE.RED_SLIME:
				return Parameter.Slime_Idle_Red;
			case CHARA_TYPE.ORANGE_SLIME:
				return Parameter.Slime_Idle_Orange;
			case CHARA_TYPE.YELLOW_SLIME:
				return Parameter.Slime_Idle_Yellow;
			case CHARA_TYPE.CHERRY_SLIME:
			case CHARA_TYPE.KING_CHERRY_SLIME:
			case CHARA_TYPE.SLIME:
			case CHARA_TYPE.KING_SLIME:
				return Parameter.Slime_Idle;
			case CHARA_TYPE.SLIME_FLOWER:
				return Parameter.Slime_Idle_Flower;
			case CHARA_TYPE.POISON_SLIME:
			case CHARA_TYPE.KING_POISON_SLIME:
			case CHARA_TYPE.TANUKI_SLIME:
			case CHARA_TYPE.SLIME_ZOMBIE:
			case CHARA_TYPE.KING_SLIME_ZOMBIE:
				return Parameter.Slime_Idle_Poison;
			case CHARA_TYPE.FIRE_SLIME:
				return Parameter.Slime_Idle_Fire;
			case CHARA_TYPE.SLIME_ICE:
			case CHARA_TYPE.SLIME_AERO:
			case CHARA_TYPE.SLIME_ELEC:
			case CHARA_TYPE.SLIME_HOLY:
			case CHARA_TYPE.SLIME_SNOW:
			case CHARA_TYPE.SLIME_RICECAKE:
			case CHARA_TYPE.SLIME_TOASTED_RICECAKE:
			case CHARA_TYPE.KING_SLIME_DARUMA:
			case CHARA_TYPE.SLIME_SAMURAI:
			case CHARA_TYPE.SLIME_MASK:
			case CHARA_TYPE.SLIME_BRIDE:
			case CHARA_TYPE.SLIME_KNIGHT:
			case CHARA_TYPE.SLIME_GREEN:
			case CHARA_TYPE.KING_SLIME_GREEN:
			case CHARA_TYPE.SLIME_EVENT_FOURTH:
			case CHARA_TYPE.SLIME_EVENT_FIFTH:
			case CHARA_TYPE.SLIME_EVENT_SIXTH:
			case CHARA_TYPE.SLIME_EVENT_SEVENTH:
			case CHARA_TYPE.SLIME_EVENT_EIGHTTH:
			case CHARA_TYPE.SLIME_EVENT_FIRST:
			case CHARA_TYPE.SLIME_EVENT_SECOND:
			case CHARA_TYPE.SLIME_EVENT_THIRD:
			case CHARA_TYPE.DARK_SLIME:
			case CHARA_TYPE.SLIME_ZOMBIE_EN:
			case CHARA_TYPE.KING_SLIME_ZOMBIE_EN:
				// These types, like any unlisted type, get no idle effect: Init then creates no
				// session and IdleEffect stays null.
				return null;
			default:
				return null;
			}
		}
	}

	public override void Init(CharacterParameter parameter)
	{
		base.Init(parameter);
		// IdleEffectPath is recomputed on each access. A null or empty result means no session is
		// made, which is why OnDisable checks IdleEffect for null.
		if (!string.IsNullOrEmpty(IdleEffectPath))
		{
			IdleEffect = new EffectSession(this, IdleEffectPath);
			IdleEffect.Begin();
		}
	}

	public override bool PrepareEffect()
	{
		if (Owner.EffectAssetBundle == null)
		{
			return false;
		}
		// The asset name "Idle" is the same key IdleEffectPath passes to GetEffectPath, so the
		// prefab is registered under the path the idle session later plays.
		GameObject asset = Owner.EffectAssetBundle.GetAsset<GameObject>("Idle");
		if (asset == null)
		{
			return false;
		}
		// Any of the three failures returns false: no bundle, no "Idle" asset, or a refused
		// registration.
		if (!Singleton<EffectManager>.I.RegisterEffect(asset, IdleEffectPath, 1))
		{
			return false;
		}
		return true;
	}

	public override HitEffectOperation CreateHitEffectParameter()
	{
		return new HitEffectOperation
		{
			Attacker = Owner,
			EffectPath = Parameter.Slime_Hit
		};
	}

	private void OnDisable()
	{
		if (IdleEffect != null)
		{
			IdleEffect.End();
		}
	}
}
