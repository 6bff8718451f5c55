/*
 * Shows the element slots and passive skills of one equipment. SetElementsInfo stores a clone of
 * the model and gives the slot view a callback that matches the tapped slot to a passive skill by
 * its position in the used or default slot list. Showing a skill opens the skill group and
 * highlights every slot index the slot's element covers. The skill list is moved down by the
 * number of passive skills.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Menu_ElementInfo : EX2D_GUIController
{
	const float scrollview_ofs_y = 53.0f;
	const float item_margin_y = 12.0f;
	
	private EquipmentModel m_cachedEquipModel;
	private int m_selectedIndex = -1;
	[SerializeField]
	private EX2D_Button		m_ButtonClose;
	
	[SerializeField]
	private PrefabLocator	elementSlotViewLocator;
	[SerializeField]
	ElementSkillList_ScrollView elementSkillList;
	[SerializeField]
	private PrefabLocator	_skillGroup;
	[SerializeField]
	private EX2D_Button m_SkillDetailWindowButton;
	
	public void OpenPanel(string animation = "None", bool request_my = true)
	{
		// Both button delegates are bound again on each open.
		m_ButtonClose.SetOnPressedDelegate(delegate(EX2D_Button btn) {
			OnEscape();
		});
		_skillGroup.gameObject.SetActive(false);
		// Tapping the detail button hides an open skill group and passes an empty list to clear
		// the slot highlight.
		m_SkillDetailWindowButton.SetOnTouchedDelegate(delegate(EX2D_Button button) {
			if(_skillGroup.gameObject.activeInHierarchy)
			{
				_skillGroup.gameObject.SetActive(false);
				this.m_ElementSlotView.SelectAt(new List<int>());
			}});
		m_selectedIndex = -1;
		base.OpenPanel(animation, request_my);
	}
	public override void OnEscape ()
	{
		this.ClosePanel("None");
		// The cached clone is dropped after closing, so it must be set again through
		// SetElementsInfo.
		this.m_cachedEquipModel = null;
	}
	public override void OnClosed ()
	{
		base.OnClosed ();
		// The close callback is cleared so one opening's callback is not kept for the next.
		OnCloseCallback	=	null;
	}
	
	ElementSlotView m_ElementSlotView
	{
		get
		{
			return elementSlotViewLocator.GetInstance<ElementSlotView>();
		}
	}	
	
	public void SetElementsInfo(EquipmentModel equipModel)
	{
		// Passive skills are those whose classname contains "Passive"; their order is matched
		// against slot positions below.
		List<SkillModel> passive_list = equipModel.skills.FindAll(delegate(SkillModel s) {
			return s.classname.Contains("Passive");
		});
		
		// The slot callbacks read this clone rather than the model passed in.
		m_cachedEquipModel	=	CommonExtension.Clone(equipModel);
		
		m_ElementSlotView.SetEquipmentInfo(equipModel, delegate(int slotIdx) {
			ElementSlotModel elemSlot = ElementHelper.UsedElementSlot (m_cachedEquipModel, slotIdx);
			int usedIndex = elemSlot == null ? -1: elemSlot.slotIndex;
			usedIndex = 0;
			// usedIndex counts the entries before the one whose slotIndex matches. Example:
			// slotIndexes 0, 2, 4 and a tapped element at 4 give usedIndex 2, so passive_list[2]
			// is shown. With no match it equals the list count.
			List<ElementSlotModel> list = m_cachedEquipModel.usedList == null ? m_cachedEquipModel.defList : m_cachedEquipModel.usedList;
			foreach (ElementSlotModel model in list) {
				if (model != null && elemSlot != null && model.slotIndex == elemSlot.slotIndex)
					break;
				usedIndex++;
			}
			
			// A position outside the passive list, or no element in the slot, hides the skill
			// group.
			if(elemSlot != null && passive_list != null && passive_list.Count > 0 && usedIndex >= 0 && usedIndex < passive_list.Count)
			{
				OnSelectSkill(elemSlot.slotIndex, passive_list[usedIndex]);
			}
			else
			{
				_skillGroup.gameObject.SetActive(false);
			}
			
			SelectSlot(m_cachedEquipModel, slotIdx);
		});
		
		elementSkillList.CreateSkillList (equipModel, OnSelectSkill);
		int count = passive_list == null ? 0: passive_list.Count;
		Vector3 pos = elementSkillList.transform.localPosition;
		// Example: 3 passive skills give y = 53 + 3 * 12 = 89.
		pos.y = scrollview_ofs_y + count * item_margin_y;
		elementSkillList.transform.localPosition = pos;
	}

	void OnSelectSkill (int slotIndex, SkillModel skill)
	{
		SkillGroup.SetInfo(skill.name, skill.description, skill.IsSlingSkill);
		_skillGroup.gameObject.SetActive (true);
		SelectSlot (m_cachedEquipModel, slotIndex);
	}
	
	SkillInfoGroup SkillGroup {
		get {
			return _skillGroup.GetInstance<SkillInfoGroup> ();
		}
	}

	void SelectSlot (EquipmentModel equip, int slotIdx)
	{
		List<int> selectList = new List<int> ();
		// An element with n pieces covers n consecutive slot indices: slotIndex 2 with 3 pieces
		// highlights 2, 3 and 4. An empty slot highlights only slotIdx.
		ElementSlotModel usedElem = ElementHelper.UsedElementSlot (equip, slotIdx);
		if (usedElem != null) {
			for(int i = 0; i < usedElem.pieces.Count; i++)
				selectList.Add( usedElem.slotIndex + i);
		} else {
			selectList = new List<int>(new int[] { slotIdx });
		}
		m_ElementSlotView.SelectAt (selectList);
	}
}
