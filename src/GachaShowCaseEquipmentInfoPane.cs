/*
 * Fills a row of gacha equipment windows from parallel lists of equipment and types, and shows or
 * hides the pane. The windows come from prefab locators the first time they are needed and are
 * then cached. Showing and hiding go through a tweener using the state names "Show" and "Hide".
 */
using System;
using System.Linq;
using UnityEngine;

public class GachaShowCaseEquipmentInfoPane : MonoBehaviour 
{
    [SerializeField] private GameObject root;
    [SerializeField] private PrefabLocator[] _gachaEquipmentItemWindowLocators;
    private GachaEquipmentItemWindow[] _gachaEquipmentItemWindows;
    [SerializeField] private ToggleTransformTweener tween;

    private GachaEquipmentItemWindow[] gachaEquipmentItemWindows
    {
        get
        {
            if (_gachaEquipmentItemWindows == null)
            {
                // The windows are resolved only once, and the cache is never cleared, so later
                // changes to the locator array have no effect.
                _gachaEquipmentItemWindows = Array.ConvertAll(_gachaEquipmentItemWindowLocators, locator => locator.GetInstance<GachaEquipmentItemWindow>());
            }
            return _gachaEquipmentItemWindows;
        }
    }

    public void SetActive(bool active)
    {
        root.SetActive(active);
    }

    public void Show()
    {
        tween.Set("Show");
    }

    public void Hide()
    {
        tween.Set("Hide");
    }

    public void ShowTween(Action<GameObject> onFinished = null)
    {
        tween.PlayTween("Show", onFinished);
    }

    public void HideTween(Action<GameObject> onFinished = null)
    {
        tween.PlayTween("Hide", onFinished);
    }

    public void SetItems(System.Collections.Generic.List<EquipmentModel> items, System.Collections.Generic.List<EQUIPMENT_TYPE> equipmentTypes)
    {
        for (int i = 0; i < items.Count; i++)
        {
            // An index past the last window or the last type is skipped, so extra items are
            // dropped instead of throwing.
            if (gachaEquipmentItemWindows.Length <= i) continue;
            if (equipmentTypes.Count <= i) continue;

            EquipmentModel equipment = items[i];
            EQUIPMENT_TYPE type = equipmentTypes[i];
            GachaEquipmentItemWindow item = gachaEquipmentItemWindows[i];
            
            // Only the first skill is passed on, and equipment with no skills leaves its window
            // unchanged.
            if (equipment.skills != null && equipment.skills.Count > 0)
            {
                item.SetAdEquipment(equipment, equipment.skills[0], type);
            }
        }

    }

}
