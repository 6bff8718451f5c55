/*
 * Plays weapon-attack visual effects for a character, identified by WeaponAttackEffectID and
 * resolved to resource paths through one loader shared by every instance. Awake caches the
 * character's bones and weapon control, which GetChasingTarget later uses to pick the transform an
 * effect follows. Most IDs go to the base player. Rod attack levels and combo-link IDs are played
 * here instead, and each is stopped by a delayed call once its longest particle duration has
 * passed.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponAttackEffectPlayer : ID2PathEffectPlayerBase<WeaponAttackEffectID>
{
	/// <summary>
	/// The wall-rebound entry takes this fixed path, while every other entry comes from the effect
	/// parameters.
	/// </summary>
	const string WallReboundEffectPath = "Effects/Wall_Bound/Wall_Bound";
	
	/// <summary>
	/// Static, so it is built once and reused by all instances of this component.
	/// </summary>
	static ID2PathEffectLoader<WeaponAttackEffectID> _sharedEffectLoader;
	/// <summary>
	/// Cached in Awake and read when an effect needs a transform to follow or align with.
	/// </summary>
	HumanBones _humanBones;
	WeaponControl _weaponControl;
	
	/// <summary>
	/// Lazily builds the ID-to-path table on first access. The paths are read from EffectParam only
	/// at that moment, so values set on the parameters later are not picked up by the cached
	/// loader.
	/// </summary>
	public static ID2PathEffectLoader<WeaponAttackEffectID> SharedEffectLoader
	{
		get
		{
			if (_sharedEffectLoader == null)
			{
				// Requires the EffectManager singleton and its parameters to exist when the first
				// access happens.
				EffectParameter effectParam = Singleton<EffectManager>.I.EffectParam;
				Dictionary<WeaponAttackEffectID, string> effectPaths =
					new Dictionary<WeaponAttackEffectID, string>()
					{
						{WeaponAttackEffectID.Dash, effectParam.Player_RubberHit},
						{WeaponAttackEffectID.RunningTrail, effectParam.Player_RunTrail},
						{WeaponAttackEffectID.RunningDust, effectParam.Player_RunningDust},
						{WeaponAttackEffectID.WeaponTrail, effectParam.Player_WeaponTrail},
						{WeaponAttackEffectID.BladeHit, effectParam.Player_BladeHit},
						{WeaponAttackEffectID.BladeHitMoji, effectParam.Player_BladeHitMoji},
						{WeaponAttackEffectID.BladeHit1st_1, effectParam.Player_BladeHit1st_1},
						{WeaponAttackEffectID.BladeHitMoji1st_1, effectParam.Player_BladeHitMoji1st_1},
						{WeaponAttackEffectID.BladeHit2nd_1, effectParam.Player_BladeHit2nd_1},
						{WeaponAttackEffectID.BladeHitMoji2nd_1, effectParam.Player_BladeHitMoji2nd_1},
						{WeaponAttackEffectID.BladeHit2nd_2, effectParam.Player_BladeHit2nd_2},
						{WeaponAttackEffectID.BladeHitMoji2nd_2, effectParam.Player_BladeHitMoji2nd_2},
						{WeaponAttackEffectID.BladeHit3rd_1, effectParam.Player_BladeHit3rd_1},
						{WeaponAttackEffectID.BladeHitMoji3rd_1, effectParam.Player_BladeHitMoji3rd_1},
						{WeaponAttackEffectID.BladeHit4th_1, effectParam.Player_BladeHit4th_1},
						{WeaponAttackEffectID.BladeHitMoji4th_1, effectParam.Player_BladeHitMoji4th_1},
						{WeaponAttackEffectID.BladeHit5th_1, effectParam.Player_BladeHit5th_1},
						{WeaponAttackEffectID.BladeHitMoji5th_1, effectParam.Player_BladeHitMoji5th_1},
						{WeaponAttackEffectID.BladeHit5th_2, effectParam.Player_BladeHit5th_2},
						{WeaponAttackEffectID.BladeHitMoji5th_2, effectParam.Player_BladeHitMoji5th_2},
						{WeaponAttackEffectID.BladeHit6th_1, effectParam.Player_BladeHit6th_1},
						{WeaponAttackEffectID.BladeHitMoji6th_1, effectParam.Player_BladeHitMoji6th_1},
						{WeaponAttackEffectID.BladeHit7th_1, effectParam.Player_BladeHit7th_1},
						{WeaponAttackEffectID.BladeHitMoji7th_1, effectParam.Player_BladeHitMoji7th_1},
						{WeaponAttackEffectID.BladeHit7th_2, effectParam.Player_BladeHit7th_2},
						{WeaponAttackEffectID.BladeHitMoji7th_2, effectParam.Player_BladeHitMoji7th_2},
						{WeaponAttackEffectID.BladeHit7th_3, effectParam.Player_BladeHit7th_3},
						{WeaponAttackEffectID.BladeHitMoji7th_3, effectParam.Player_BladeHitMoji7th_3},
						{WeaponAttackEffectID.BladeHit7th_4, effectParam.Player_BladeHit7th_4},
						{WeaponAttackEffectID.BladeHitMoji7th_4, effectParam.Player_BladeHitMoji7th_4},
						{WeaponAttackEffectID.BladeAttackLevel1, effectParam.Player_BladeAttack_Level1},
						{WeaponAttackEffectID.BladeAttackLevel2, effectParam.Player_BladeAttack_Level2},
						{WeaponAttackEffectID.BladeAttackLevel3, effectParam.Player_BladeAttack_Level3},
						{WeaponAttackEffectID.LanceHit, effectParam.Player_Lance_Hit1},
						{WeaponAttackEffectID.LanceHit2, effectParam.Player_Lance_Multi_Hit},
						{WeaponAttackEffectID.LanceCharge, effectParam.Player_LanceCharge},
						{WeaponAttackEffectID.LanceTrailLevel1, effectParam.Player_Lance_Run1},
						{WeaponAttackEffectID.LanceTrailLevel2, effectParam.Player_Lance_Run2},
						{WeaponAttackEffectID.LanceTrailLevel3, effectParam.Player_Lance_Run3},
						{WeaponAttackEffectID.RodHit, effectParam.Player_Rod_Hit},
						{WeaponAttackEffectID.RodHitMoji, effectParam.Player_Rod_moji},
						{WeaponAttackEffectID.RodAttackLevel1, effectParam.Player_Rod_Level1},
						{WeaponAttackEffectID.RodAttackLevel2, effectParam.Player_Rod_Level2},
						{WeaponAttackEffectID.RodAttackLevel3, effectParam.Player_Rod_Level3},
						{WeaponAttackEffectID.GloveHit, effectParam.Player_GloveHit},
						{WeaponAttackEffectID.GloveHitMoji, effectParam.Player_GloveHitMoji},
						{WeaponAttackEffectID.GloveAttackLevel1, effectParam.Player_GloveAttack_Level1},
						{WeaponAttackEffectID.GloveAttackLevel2, effectParam.Player_GloveAttack_Level2},
						{WeaponAttackEffectID.GloveAttackLevel3, effectParam.Player_GloveAttack_Level3},
						{WeaponAttackEffectID.HammerAttackLevel1, effectParam.Player_HammerAttack_Level1},
						{WeaponAttackEffectID.HammerAttackLevel2, effectParam.Player_HammerAttack_Level2},
						{WeaponAttackEffectID.HammerAttackLevel3, effectParam.Player_HammerAttack_Level3},
						{WeaponAttackEffectID.HammerAttackSecondHit, effectParam.Player_HammerAttackSecondHit},
						{WeaponAttackEffectID.HammerHit, effectParam.Player_HammerHit},
						{WeaponAttackEffectID.HammerHitMoji, effectParam.Player_HammerHitMoji},
						{WeaponAttackEffectID.WallRebound, WallReboundEffectPath},
						{WeaponAttackEffectID.ComboLink_Floor, effectParam.Player_ComboLinkFloor},
						{WeaponAttackEffectID.ComboLink_Hand, effectParam.Player_ComboLinkHand},
						{WeaponAttackEffectID.Fire_Hit_S, effectParam.Player_FireAtatck_S},
						{WeaponAttackEffectID.Fire_Hit_M, effectParam.Player_FireAtatck_M},
						{WeaponAttackEffectID.Fire_Hit_L, effectParam.Player_FireAtatck_L},
						{WeaponAttackEffectID.Ice_Hit_S, effectParam.Player_IceAttack_S},
						{WeaponAttackEffectID.Ice_Hit_M, effectParam.Player_IceAttack_M},
						{WeaponAttackEffectID.Ice_Hit_L, effectParam.Player_IceAttack_L},
						{WeaponAttackEffectID.Thunder_Hit_S, effectParam.Player_ThunderAttack_S},
						{WeaponAttackEffectID.Thunder_Hit_M, effectParam.Player_ThunderAttack_M},
						{WeaponAttackEffectID.Thunder_Hit_L, effectParam.Player_ThunderAttack_L},
						{WeaponAttackEffectID.Wind_Hit_S, effectParam.Player_WindAttack_S},
						{WeaponAttackEffectID.Wind_Hit_M, effectParam.Player_WindAttack_M},
						{WeaponAttackEffectID.Wind_Hit_L, effectParam.Player_WindAttack_L},
						{WeaponAttackEffectID.Dark_Hit_S, effectParam.Player_DarkAttack_S},
						{WeaponAttackEffectID.Dark_Hit_M, effectParam.Player_DarkAttack_M},
						{WeaponAttackEffectID.Dark_Hit_L, effectParam.Player_DarkAttack_L},
						{WeaponAttackEffectID.Shine_Hit_S, effectParam.Player_ShineAttack_S},
						{WeaponAttackEffectID.Shine_Hit_M, effectParam.Player_ShineAttack_M},
						{WeaponAttackEffectID.Shine_Hit_L, effectParam.Player_ShineAttack_L},
						{WeaponAttackEffectID.Fire_Regist, effectParam.Player_FireRegist},
						{WeaponAttackEffectID.Ice_Regist, effectParam.Player_IceRegist},
						{WeaponAttackEffectID.Thunder_Regist, effectParam.Player_ThunderRegist},
						{WeaponAttackEffectID.Wind_Regist, effectParam.Player_WindRegist},
						{WeaponAttackEffectID.Shine_Regist, effectParam.Player_ShineRegist},
						{WeaponAttackEffectID.Dark_Regist, effectParam.Player_DarkRegist},
					};
				// Assigned only after the whole dictionary is built, so a later access never sees
				// a partly filled table.
				_sharedEffectLoader = 
					new ID2PathEffectLoader<WeaponAttackEffectID>(effectPaths);
			}
			
			return _sharedEffectLoader;
		}
	}
	
	/// <summary>
	/// Hands the base class the shared loader, so every instance resolves the same paths.
	/// </summary>
	protected override ID2PathEffectLoader<WeaponAttackEffectID> EffectLoader
	{
		get
		{
			return SharedEffectLoader;
		}
	}
	
	/// <summary>
	/// The position argument is passed on only in the default branch, because rod and combo-link
	/// effects are placed by their own methods.
	/// </summary>
	public override void PlayEffectOneShot(WeaponAttackEffectID effectID, Vector3 position)
	{
		switch (effectID)
		{
			// Rod attack levels get their own handling, which aligns the effect to the body and
			// stops it later.
			case WeaponAttackEffectID.RodAttackLevel1:
			case WeaponAttackEffectID.RodAttackLevel2:
			case WeaponAttackEffectID.RodAttackLevel3:
			{
				RodAttack(effectID);
				break;
			}
			
			// Combo-link effects are routed through ComboLink, which attaches them to the floor
			// root or the right hand.
			case WeaponAttackEffectID.ComboLink_Floor:
			case WeaponAttackEffectID.ComboLink_Hand:
			{
				ComboLink(effectID);
				break;
			}
			
			default:
			{
				base.PlayEffectOneShot(effectID, position);
				break;
			}
		}
	}
	
	/// <summary>
	/// Maps an ID to the transform the effect should follow, for example LanceTrailLevel2 to the
	/// root bone or LanceCharge to the weapon's top locator. Hit, level and element IDs fall
	/// through to null, meaning nothing to follow.
	/// </summary>
	protected override Transform GetChasingTarget(WeaponAttackEffectID effectType)
	{
		switch (effectType)
		{
			case WeaponAttackEffectID.RunningTrail: return _humanBones.Hip;
			case WeaponAttackEffectID.RunningDust: return _humanBones.Root;
			case WeaponAttackEffectID.WeaponTrail: return _humanBones.RightHand;
			
			case WeaponAttackEffectID.LanceTrailLevel1: 
			case WeaponAttackEffectID.LanceTrailLevel2: 
			case WeaponAttackEffectID.LanceTrailLevel3: 
				return _humanBones.Root;
			
			case WeaponAttackEffectID.LanceCharge: return _weaponControl.TopLocator;
			
			case WeaponAttackEffectID.ComboLink_Floor: return _humanBones.Root;
			case WeaponAttackEffectID.ComboLink_Hand: return _humanBones.RightHand;
		}
		
		// Null for every ID not listed, including every hit and resist effect.
		return null;
	}
	
	/// <summary>
	/// GetChasingTarget and RodAttack dereference these fields, so they must be set here before any
	/// effect is played.
	/// </summary>
	void Awake()
	{
		_humanBones = UnityUtils.GetComponent<HumanBones>(this, true);
		_weaponControl = UnityUtils.GetComponent<WeaponControl>(this, true);
	}
	
	void RodAttack(WeaponAttackEffectID effectID)
	{
		// Loads first, so the loader is ready before the path lookup below.
		EffectLoader.EnsureEffectsLoaded();
		
		string effectPath = EffectLoader.GetEffectPath(effectID);
		EffectBase effect = BasePlayer.PlayEffect(effectPath, false);
		// Refreshes the particles before reading their duration below.
		effect.RefreshParticles();
		// Copies the root's rotation once so the effect faces the body's direction. It is not
		// attached, so later turns of the character do not rotate it.
		effect.transform.rotation = _humanBones.Root.rotation;
		
		// The longest particle duration decides how long the effect stays before it is stopped.
		float duration = effect.GetMaxDuration();
		// The lambda captures this effect instance, so each call stops exactly the effect it
		// started, even when several overlap.
		AIUtil.InvokeAfterSeconds(this, () => BasePlayer.StopEffect(effect), duration);
	}
	
	//선입력 스킬
	void ComboLink(WeaponAttackEffectID effectID)
	{
		EffectLoader.EnsureEffectsLoaded();
		
		// ComboLink_Floor resolves to the root bone and ComboLink_Hand to the right hand.
		Transform chasingTarget = GetChasingTarget(effectID);
		
		string effectPath = EffectLoader.GetEffectPath(effectID);
		EffectBase effect = BasePlayer.PlayEffect(effectPath, false);
		
		// Uses Unity's boolean check on the object. When nothing was played, it returns before
		// reading the duration or scheduling a stop.
		if (!effect)
			return;
		
		float duration = effect.GetMaxDuration();
		
		// The Chaser is optional. Without one the effect stays where it was spawned instead of
		// following the target.
		Chaser chaser = effect.GetComponent<Chaser>();
		if (chaser != null)
		{
			chaser.Target = chasingTarget;
		}
		
		// Stops the effect after its longest particle duration, matching the timing used for rod
		// attacks.
		AIUtil.InvokeAfterSeconds(this, () => BasePlayer.StopEffect(effect), duration);
	}
}
