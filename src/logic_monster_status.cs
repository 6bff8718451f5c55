/*
 * Extends character death with monster rewards and tallies. After the base death it drops loot if
 * automatic drops are on, HP is at or below zero and drops are not disabled. It then counts one
 * more defeat, and for a monster that is not an objective it increments a kill count in
 * LinkSkillEnemy keyed by level ID. DropItems uses bonus rewards for ordinary monsters and
 * calculated rewards for objectives, then spawns coins, an equipment box and materials at the
 * monster's position.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Logic_Monster_Status : Logic_Character_Status
{
	public override void Init( CharacterParameter parameter )
	{
		base.Init( parameter );
	}

	public new Monster Owner { get { return (Monster)base.Owner; } }

	/// <summary>
	/// Subclasses can return false to turn off the loot drop in Die.
	/// </summary>
	protected virtual bool AutoDropItems { get { return true; } }

	protected override void Die( bool disable_drop = false )
	{
		base.Die();

		if ( AutoDropItems && HP <= 0 && !disable_drop )
		{
			DropItems();
		}

		// This counter increases on every death, whether or not loot drops.
		Singleton<BattleManager>.I.achievementParams.CurrentDefeatNum++;

		if ( !Owner.IsObjective )
		{
			// The key is the level ID as a string. The first kill adds it with 1 and later kills
			// increment it, so two kills of the same level ID leave 2.
			if ( Singleton<BattleManager>.I.LinkSkillEnemy.ContainsKey( MonsterUtils.GetLevelID( Owner ).ToString() ) )
			{
				var list = Singleton<BattleManager>.I.LinkSkillEnemy;
				string key = MonsterUtils.GetLevelID( Owner ).ToString();
				list[key]++;
			}
			else
			{
				Singleton<BattleManager>.I.LinkSkillEnemy.Add( MonsterUtils.GetLevelID( Owner ).ToString(), 1 );
			}
		}
	}

	protected void DropItems( bool ignore_equip = false )
	{
		var phaseData = Singleton<BattleManager>.I.CurrentPhaseData;
		int money = 0;
		List<ItemModel> items = null;
		RewardEquipmentModel reward = null;

		if ( !Owner.IsObjective )
		{
			money = phaseData.GetBonusMoney( Owner );
			items = phaseData.GetBonusItem( Owner );
			reward = phaseData.GetBonusEquipment( Owner );
		}
		else
		{
			money = phaseData.CalcRewardMoney( Owner );
			items = phaseData.CalcRewardItem( Owner );
			reward = phaseData.GetRewardEquipment( Owner );
		}

		// No coins are spawned when the reward money is zero or negative.
		if ( money > 0 )
		{
			Singleton<DropItemManager>.I.DropCoin( money, transform.position );
		}

		// ignore_equip skips only the equipment box; coins and materials still drop.
		if ( !ignore_equip && reward != null )
		{
			// Only rarities 1 through 69 become a drop box. A rarity of 0, or of 70 and above,
			// only logs a warning and drops nothing.
			if ( reward.rarity >= 70 || reward.rarity == 0 )
				Debug.LogWarning( "********** Unknown Rarity Equipment:" + reward.id + " **********" + "\nRarity:" + reward.rarity );
			else
				Singleton<DropItemManager>.I.DropBox( (RARITY_TYPE)reward.rarity, transform.position );
		}

		if ( items != null && items.Any() )
		{
			foreach ( var i in items )
			{
				Singleton<DropItemManager>.I.DropMaterial( i, transform.position );
			}
		}
	}

	private void OnCompleteCoinSlide( GameObject target )
	{
		Destroy( target );
	}
}
