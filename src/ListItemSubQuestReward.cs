/*
 * Renders one sub-quest reward row. SetData runs SetupImage and then SetupText, and each tints its
 * output dark grey when the quest is complete. The reward type decides which of two prefab-located
 * widgets is visible: a simple present icon for coin, gem and mate rewards, or an equipment-style
 * list item for equip, item, element and consumable rewards. Both widgets are fetched through
 * PrefabLocator properties on every access. StartTextScrol restarts the description scroller
 * separately from SetData.
 */
using System;
using UnityEngine;

public class ListItemSubQuestReward : MonoBehaviour
{
	[SerializeField]
	protected TextMesh m_Description;

	[SerializeField]
	protected TextMeshScroller m_ScrollText;
	[SerializeField]
	private PrefabLocator _listItemEquipmentLocator;
	[SerializeField]
	private PrefabLocator _presentIconLocator;

  public void SetData(PresentModel model, bool bIsComplete)
  {
    this.SetupImage(model, bIsComplete);
    this.SetupText(model, bIsComplete);
  }

  private Color GetGreyOutColor()
  {
    // The same value goes into all three colour channels, so the result is a dark grey at full
    // opacity.
    float grey = 0.149019614f;
    return new Color(grey, grey, grey, 1f);
  }

  private void SetupText(PresentModel model, bool bIsComplete)
  {
    // Without an assigned TextMesh, the text and its tint are skipped, but SetData has already set
    // up the image by this point.
    if (this.m_Description == null)
      return;
    // The text is the name, then " x", then the count text; for example, "Potion" with count text
    // "3" gives "Potion x3".
    this.m_Description.text = model.GetItemName() + " x" + model.GetItemCountText();
    Color color = !bIsComplete ? Color.white : this.GetGreyOutColor();
    this.m_Description.color = color;
  }

	private void SetupImage(PresentModel presentModel, bool bIsComplete)
  {
    RewardModel.TYPE rewardType = presentModel.GetRewardType();
    bool usesEquipmentIcon = this.UseListItemEquipment(rewardType);
    this.ToggleIcon(usesEquipmentIcon);
    Color color = !bIsComplete ? Color.white : this.GetGreyOutColor();
    // The tint is stored on the present icon for every reward type, even when that icon is about
    // to be hidden.
    this.presentIcon.m_InitColor = color;
    // Any reward type without a case here leaves both widgets' content untouched, and only the
    // tint and reset calls below still run.
    switch (rewardType)
    {
      case RewardModel.TYPE.COIN:
        this.presentIcon.SetType(PresentIconType.COIN);
        break;
      case RewardModel.TYPE.GEM:
        this.presentIcon.SetType(PresentIconType.GEM);
        break;
      case RewardModel.TYPE.MATE:
        this.presentIcon.SetType(PresentIconType.MATE);
        break;
      case RewardModel.TYPE.EQUIP:
        this.listItemEquipment.SetEquipmentData(presentModel.GetEquipmentModel(), false);
        break;
      case RewardModel.TYPE.ITEM:
        this.listItemEquipment.SetItemData(presentModel.GetItemModel(), false);
        break;
      case RewardModel.TYPE.ELEMENT:
        this.listItemEquipment.SetElementData(presentModel.GetElementModel(), false);
        break;
      case RewardModel.TYPE.CONSUMABLE:
        this.listItemEquipment.SetConsumableData(presentModel.GetConsumableModel(), false);
        break;
    }
    // These calls run for every reward type, even when the equipment item is hidden, so it is
    // always reset to no text, no count and no synergy.
    this.listItemEquipment.m_InitColor = color;
    this.listItemEquipment.SetNoText();
    this.listItemEquipment.SetCountText(string.Empty);
    this.listItemEquipment.SetSynergy(false);
  }

  private bool UseListItemEquipment(RewardModel.TYPE rewardType)
  {
    // Only these four types use the equipment list item; every other type, including coin, gem and
    // mate, uses the present icon.
    return rewardType == RewardModel.TYPE.EQUIP || rewardType == RewardModel.TYPE.ITEM || (rewardType == RewardModel.TYPE.ELEMENT || rewardType == RewardModel.TYPE.CONSUMABLE);
  }

  private void ToggleIcon(bool useListItemEquipment)
  {
    // The two widgets always take opposite active states, so exactly one of them is shown.
    this.listItemEquipment.gameObject.SetActive(useListItemEquipment);
    this.presentIcon.gameObject.SetActive(!useListItemEquipment);
  }

  public void StartTextScrol()
  {
    // Init runs before CheckAndStartScroll so the scroller measures the text currently set.
    this.m_ScrollText.Init();
    this.m_ScrollText.CheckAndStartScroll();
  }
	private ListItemEquipment listItemEquipment{
		get{
			return this._listItemEquipmentLocator.GetInstance<ListItemEquipment>();
		}
	}
	private UIPresentIcon presentIcon{
		get{
			return this._presentIconLocator.GetInstance<UIPresentIcon>();
		}
	}
}
