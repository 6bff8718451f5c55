/*
 * Wraps an equipment slot view in a button cell. SetEquipmentInfo stores the model, rewires the
 * button to raise EquipmentSelected with that model, and passes the model to the slot view. Awake
 * must run before SetEquipmentInfo, since Awake fetches the button.
 */
using UnityEngine;
using System;

public class ListItemEquipElement : MonoBehaviour {

	[SerializeField]
	private PrefabLocator _equipElementSlotViewLocator;
	
	private EX2D_Button button;
	private EquipmentModel cachedEquipmentModel;
	
	public event System.Action<EquipmentModel> EquipmentSelected;
	
	void Awake()
	{
		button = GetComponent<EX2D_Button>();
		button.resetTransfromOnEnable = false;
	}

	public void SetEquipmentInfo(EquipmentModel baseModel)
	{
		cachedEquipmentModel = baseModel;
		
		// Clearing first keeps repeated calls on a reused cell from stacking press handlers.
		button.RemovelAllDelegate();
		button.SetOnPressedDelegate((ok) =>
			{
				if(EquipmentSelected != null)
				{
					// Raises the model captured when SetEquipmentInfo ran, not whatever
					// cachedEquipmentModel holds at press time.
					EquipmentSelected(baseModel);
				}
			});
		
		equipElementSlotView.SetEquipmentInfo(baseModel, null);
	}

	public EquipmentModel GetBaseEquipmentInfo()
	{
		return cachedEquipmentModel;
	}
	
	public void SetGUIControllerToDelegate(EX2D_GUIController controller)
	{
		button.CallBackClass = controller.gameObject;
	}
	
	public void SetEquiped(bool isEquiped)
	{
		equipElementSlotView.baseListItemEquipment.EquipedMark.SetActive(isEquiped);
	}

	private EquipmentElementSlotView equipElementSlotView
	{
		get
		{
			// Looked up through the locator on every access rather than cached.
			return _equipElementSlotViewLocator.GetInstance<EquipmentElementSlotView>();
		}
	}

	public EquipmentModel CachedEquipmentModel
	{
		get { return cachedEquipmentModel; }
	}
}
