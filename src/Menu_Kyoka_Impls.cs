/*
 * Computes the two totals that the enhancement preview, the start button and the start checks
 * depend on: the experience the selected items add to the base and the coins spent on them.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class Menu_Kyoka
{
    /// <summary>
    /// Sums experience, or skill experience when isSkill is set, over the items, scaling each by
    /// (compo rate + 100) / 100 for the base's and the item's materials: rate 50, experience 30 and
    /// 2 items add 90. The unscaled branch applies only at a rate of -100 or lower.
    /// </summary>
    int CalculateTotalAddingExp(EquipmentModel baseEquipment, Dictionary<ItemModel, int> currentSelectedItems, bool isSkill = false)
    {
        MATERIAL_TYPE baseMaterialType = baseEquipment.GetMaterialType();
        float sameBonus = baseEquipment.sameMaterialCompoBonus;
        int totalExp = 0;

        foreach (var item in currentSelectedItems.Keys)
        {
            int cnt = currentSelectedItems[item];

            sameBonus = (m_EquipmentsModel.GetCompoRate(baseEquipment.material, item.material) + 100) / 100.0f;

            if (sameBonus > 0)
            {
                if (isSkill == false)
                {
                    totalExp += Mathf.RoundToInt(sameBonus * item.experience * cnt);
                }
                else
                {
                    totalExp += Mathf.RoundToInt(sameBonus * item.skillExperience * cnt);
                }
            }
            else
            {
                if (isSkill == false)
                {
                    totalExp += item.experience * cnt;
                }
                else
                {
                    totalExp += item.skillExperience * cnt;
                }
            }
        }

        return totalExp;
    }

    /// <summary>
    /// Cost is the base's cost / 10 times each item's compoPrice and count, rounded per item: cost
    /// 25, price 100 and 3 items give 750. A null base uses a rate of 1, and the total is 0 when
    /// the tutorial manager matches this menu.
    /// </summary>
    int CalculateTotalCostCoin(EquipmentModel baseEquipment, Dictionary<ItemModel, int> currentSelectedItems)
    {
        // チュートリアルで無料 
        if (Singleton<UITutorialManager>.I != null && Singleton<UITutorialManager>.I.IsMatchMenu(this.GetType())) return 0;

        float baseCoinRate = (baseEquipment == null) ? 1.0f : baseEquipment.cost / 10.0f;
        int totalCost = 0;

        foreach (var item in currentSelectedItems.Keys)
        {
            int cnt = currentSelectedItems[item];
            totalCost += Mathf.RoundToInt(baseCoinRate * item.compoPrice * cnt);
        }

        return totalCost;
    }
}
