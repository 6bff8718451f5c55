/*
 * Defines a slime that may carry a flower. When the restorable flower flag is set, GetStats scales
 * defense and the attack multiplier by flowerRate. Init binds a sub animator found on the flower
 * bone. After 0.3 s, Init plays the emerge and start animations on both animators. For a flower
 * slime, it also sets the Flower bool for 0.1 s before playing the sub animator's Flower state.
 * Static members give the model path, loading commands and runtime creation from a character
 * resource.
 */
using System;
using UnityEngine;

using Object = UnityEngine.Object;

[RestorableClass]
public class SlimeFlower : Slime, IRestorationHandler
{
	private const string FLOWER_SLIME_MODEL_PATH = "monster_slime_flower";
	private const string FLOWER_PATH = "chr_null/Waist/spine/head/Slime_Flower_hana";


	/// <summary>
	/// These fields are saved and loaded under the given keys, and OnRestored replays the flower
	/// pose after a load.
	/// </summary>
	[RestoreField("slime_flower")]
	protected bool isflower = false;
	[RestoreField("slime_flowerrate")]
	protected float flowerRate = 1f;



	public static string GetGroupId(CHARA_TYPE chara_type)
	{
		// The id is "Slime_" followed by the enum member's name.
		return "Slime_" + chara_type.ToString();
	}

	public bool IsFlower
	{
		get { return isflower; }
		set { isflower = value; }
	}

	public float FlowerRate
	{
		get { return flowerRate; }
		set { flowerRate = value; }
	}

	public static string AnimatorControllerPathString { get { return null; } }

	public string FlowerSlimeAnimatorControllerPath { get { return null; } }

	public override string AnimatorControllerPath { get { return null; } }

	public void OnRestored()
	{
		if ( isflower ) {
			CacheAnimator.Play ( AnimatorHashes.GetHash ( "Idle" ) );
			SubAnimator.SetBool ( AnimatorHashes.GetHash ( "Flower" ), true );
		}
	}

	protected override void Init ( CharacterParameter parameter )
	{
		base.Init ( parameter );

		// サブで動くAnimatorのアタッチ
		var child = Model.Find ( FLOWER_PATH );
		SubAnimator = child.GetComponent<Animator> ();
		// A controller is loaded only when the sub animator found in the model has none assigned.
		if ( SubAnimator.runtimeAnimatorController == null ) {
			var subAnimatorController = Resources.Load ( FlowerSlimeAnimatorControllerPath )as RuntimeAnimatorController;
			SubAnimator.runtimeAnimatorController = subAnimatorController;
		}

		UnityUtils.InvokeAfterSeconds ( this, 0.3f, () =>
		{
			CacheAnimator.Play ( AnimatorHashes.GetHash ( "Emerge" ) );
			SubAnimator.Play ( AnimatorHashes.GetHash ( "Start" ) );

			CacheAnimator.SetBool ( AnimatorHashes.GetHash ( "Flower" ), isflower );
			SubAnimator.SetBool ( AnimatorHashes.GetHash ( "Flower" ), isflower );

			if ( isflower ) {
				UnityUtils.InvokeAfterSeconds ( this, 0.1f, () =>
				{
					CacheAnimator.SetBool ( AnimatorHashes.GetHash ( "Flower" ), false );
					SubAnimator.SetBool ( AnimatorHashes.GetHash ( "Flower" ), false );
					SubAnimator.Play ( AnimatorHashes.GetHash ( "Flower" ) );
				} );
			}
		} );
	}

	public override BattleCharacterStats GetStats ()
	{
		var stats = base.GetStats ();
		// Example: with a flowerRate of 1.5, a defense of 10 becomes 15 and an attack multiplier
		// of 1 becomes 1.5. At the default rate of 1, the stats stay the same.
		if ( IsFlower ) {
			stats.Defense = stats.Defense * flowerRate;
			stats.AttackMultiplier = stats.AttackMultiplier * flowerRate;
		}
		return stats;
	}

	public static string GetSelfModelPath ()
	{
		return FLOWER_SLIME_MODEL_PATH;
	}

	public static Slime CreateDynamically ( MonsterParameter parameter, Vector3 position, Quaternion rotation )
	{
		var resource = StageObjectResourceProvider.GetCharacterResource ( (int)parameter.CharaType );
		var prefab = resource.GetPrefab<Slime> ();
		// The prefab comes from the character type's resource and is initialised as an enemy. The
		// attack base effect is switched off for slimes created this way.
		Slime instance = Object.Instantiate ( prefab, position, rotation )as Slime;
		instance.Init ( parameter, PLAYER_TYPE.ENEMY, resource );

		instance.UI.SetAttackBaseEffect ( false );

		return instance;
	}

	public static LoadCommand ModelLoadingCommand ()
	{
		return new LoadCommand ( GetSelfModelPath (), 1 );
	}

	public static LoadCommand AnimatorControllerLoadingCommand
	{
		get
		{
			return new LoadCommand ( AnimatorControllerPathString, 1 );
		}
	}

}
