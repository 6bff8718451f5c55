/*
 * List entry that hosts a GachaShowCase and takes its size from it. SetData must come before
 * SetGachaShowCase, because SetGachaShowCase reads the stored shop items and callbacks to fill the
 * showcase's ad and recommended lists and to wire its buttons. width, height and StartOpen all go
 * through the stored showcase, so they need SetGachaShowCase to have run.
 */
using System;
using UnityEngine;

public class ListItemGachaGroup : FixedListItemContainer
{
	private ShopItems m_ShopItems;
	private CharaModels m_CharaModels;
	private Action<ShopItems> m_OnGachaButtonPressed;
	private Action<bool> m_OnViewAllButtonPressed;
	private Action<EquipmentModel> m_OnEquipmentSelected;
	private GachaShowCase m_GachaShowCase;

	public override int width
	{
		get
		{
			return m_GachaShowCase.Width;
		}
	}

	public override int height
	{
		get
		{
			return m_GachaShowCase.Height;
		}
	}

	public void SetData(
		ShopItems shopItems, 
		CharaModels charaModels,
		Action<ShopItems> onGachaButtonPressed, 
		Action<bool> onViewAllButtonPressed,
		Action<EquipmentModel> onEqupmentSelected)
	{
		m_ShopItems = shopItems;
		m_CharaModels = charaModels;
		m_OnGachaButtonPressed = onGachaButtonPressed;
		m_OnViewAllButtonPressed = onViewAllButtonPressed;
		m_OnEquipmentSelected = onEqupmentSelected;
	}

	public void SetGachaShowCase(GachaShowCase gachaShowCase)
	{
		gachaShowCase.transform.parent = transform;
		gachaShowCase.transform.ClearLocal();

		// The size is written through the base setters here, while the overriding getters read it
		// back from m_GachaShowCase.
		width = gachaShowCase.Width;
		height = gachaShowCase.Height;

		gachaShowCase.SetEquipmentsForAds(m_ShopItems.GetEquipmentsForAd(), m_CharaModels);
		gachaShowCase.SetEquipmentsForList(m_ShopItems.GetEquipmentsForRecommended(), m_OnEquipmentSelected);
		gachaShowCase.SetButtonDelegate("ButtonCosmoGacha", (EX2D_Button btn) =>
		{
			// The field is read when the button is pressed, not when it is wired, so a later
			// SetData call changes which callback runs.
			if (m_OnGachaButtonPressed != null)
			{
				m_OnGachaButtonPressed(m_ShopItems);
			}
		});
		gachaShowCase.SetViewAllButtonDelegate(m_OnViewAllButtonPressed);

		m_GachaShowCase = gachaShowCase;
	}

	public void StartOpen(Action onFinished, bool withAnimation)
	{
		m_GachaShowCase.StartOpen(onFinished, withAnimation);
	}

	public ShopItems ShopItems
	{
		get
		{
			return m_ShopItems;
		}
	}
}
