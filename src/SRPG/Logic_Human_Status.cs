/*
 * Handles a human enemy's death. After the base death logic it plays the death effect. Enemy-side
 * humans also drop coins, an equipment box and materials and raise the defeat count. Deaths
 * restored from save data skip all of this.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace SRPG
{
	public class Logic_Human_Status : Logic_Character_Status
	{
		/// <summary>
		/// Casts the base owner, so this status must sit on a HumanEnemy.
		/// </summary>
		public HumanEnemy Owner
		{
			get
			{
				return (HumanEnemy)base.Owner;
			}
		}

		protected override void Die (bool die_by_savedata = false)
		{
			base.Die (die_by_savedata);
			if (!die_by_savedata) {
				Owner.Effect.DieEffect ();
				if (Owner.PlayerType == PLAYER_TYPE.ENEMY) {
					DropItems ();
					Singleton<BattleManager>.I.achievementParams.CurrentDefeatNum++;
				}
			}
		}

		protected void DropItems (bool ignore_equip = false)
		{
			var phaseData = Singleton<BattleManager>.I.CurrentPhaseData;

			// Money, items and equipment all come from the current phase data for this owner.
			int dropMoney = phaseData.CalcRewardMoney (Owner);
			List<ItemModel> drop_items = phaseData.CalcRewardItem (Owner);

			// 装備
			var equip = phaseData.GetRewardEquipment(Owner);

			// Coins drop only for a positive amount; materials drop one per listed item.
			if (dropMoney > 0) {
				Singleton<DropItemManager>.I.DropCoin (dropMoney, transform.position);
			}

			if (!ignore_equip && equip != null) {
				// Rarities above LE, which have no box, and UNKNOWN are only logged, never dropped.
				if (equip.rarity > (int)RARITY_TYPE.LE || equip.rarity == (int)RARITY_TYPE.UNKNOWN) {
					Debug.LogWarning ("********** Unknown Rarity Equipment:" + equip.id + " **********\nRarity:" + equip.rarity);
				} else {
					Singleton<DropItemManager>.I.DropBox ((RARITY_TYPE)equip.rarity, transform.position);
				}
			}

			if (drop_items != null && drop_items.Any ()) {
				foreach (ItemModel itemInfo in drop_items) {
					Singleton<DropItemManager>.I.DropMaterial (itemInfo, transform.position);
				}
			}
		}
	}
}
