/*
 * Fills a name plate from an item model: SetItemInfo sets the name text and rarity icon, and
 * SetItemCount shows owned and needed counts and tints the owned count.
 */
using UnityEngine;

public class GouseiItemNamePlate : MonoBehaviour
{
    [SerializeField]
    private TextMesh textItemName;
    [SerializeField]
    private TextMesh textItemOwnCount;
    [SerializeField]
    private TextMesh textItemNecessaryCount;
    [SerializeField]
    private UIRarityIcon rarityIcon;
    [SerializeField]
    private Color lackColor;
    [SerializeField]
    private Color enoughColor;

    public void SetItemInfo(ItemModel itemModel)
    {
        textItemName.text = itemModel.name;
        rarityIcon.SetRarityIconIndex(itemModel.GetRarity());
    }

    public void SetItemCount(int own, int necessary)
    {
        textItemOwnCount.text = own.ToString();
        textItemNecessaryCount.text = necessary.ToString();
        // Equal counts are enough: own 3 with necessary 3 uses enoughColor, while own 2 with
        // necessary 3 uses lackColor.
        if (own >= necessary)
            textItemOwnCount.color = enoughColor;
        else
            textItemOwnCount.color = lackColor;
    }
}
