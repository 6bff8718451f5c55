/*
 * Shows an element inside an equipment cell that is found through a PrefabLocator. It then shows
 * either a check mark or an "owned/total" counter, depending on the count passed in. CacheListItem
 * resolves that cell lazily on first use and keeps it.
 */
using UnityEngine;

public class ListItemElementCheck : MonoBehaviour
{
	[SerializeField] private PrefabLocator listItemEquipmentLocator;
	private ListItemEquipment m_CacheListItem;
	
	[SerializeField] private TextMesh textItemCount;
	[SerializeField] private GameObject behindCntGroup;
	[SerializeField] private GameObject checkObj;
	
	
	public void ResetData ()
	{
		if (CacheListItem != null)
		{
			CacheListItem.Reset();
			CacheListItem.SetEmptyEquipment();
		}
		
		behindCntGroup.SetActive(false);
		checkObj.SetActive (false);
	}
	
	public void SetElementInfo(ElementModel elemModel, int count, int ownCount)
	{
		if (CacheListItem != null)
		{
			CacheListItem.SetElementData(elemModel, true);
		}
		
		SetCount (count, ownCount);
	}
	
	public void SetCount(int count, int ownCount)
	{
		// A count of zero or below shows the check mark and the under-frame mask and leaves the
		// counter text unchanged. Otherwise, for example with count 2 and ownCount 3, the label
		// reads 3/5 with the 3 colored.
		bool isCheck = (count < 1);
		if (!isCheck)
		{
			textItemCount.text = "<color=#f07a7a>" + ownCount.ToString() + "</color>" + "/" + (ownCount + count).ToString();
		}
		behindCntGroup.SetActive (!isCheck);
		checkObj.SetActive (isCheck);
		
		if (CacheListItem != null)
		{
			CacheListItem.SetMaskUnderFrame(isCheck);
		}
	}
	
	private ListItemEquipment CacheListItem
	{
		get
		{
			if (m_CacheListItem == null)
			{
				// Resolved once; later calls reuse the cached component.
				m_CacheListItem = listItemEquipmentLocator.GetInstance<ListItemEquipment>();
			}
			return m_CacheListItem;
		}
	}
}
