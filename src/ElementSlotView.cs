/*
 * Forwards equipment slot display to a slot selector resolved through a prefab locator.
 * SetEquipmentInfo passes the equipment's slot list along with its used slots, or with its default
 * list when the used list is null or empty. SelectAt highlights the given indexes. SetAtraction
 * starts the selector's attraction effect only when asked to start and given a used list, and
 * otherwise stops it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// エレメント装着スロットのビュー
public class ElementSlotView : MonoBehaviour
{
    [SerializeField]
    private PrefabLocator _equipElementSlotSelectorLocator = null;
    public EquipmentElementSlotSelector equipElementSlotSelector {
        get {
            return _equipElementSlotSelectorLocator.GetInstance<EquipmentElementSlotSelector>();
        }
    }

    // 進化する装備情報を表示する
    public virtual void SetEquipmentInfo( EquipmentModel baseModel, Action<int> onSlotSelected = null )
    {
        var used_list = baseModel.usedList;
        if( used_list == null || (used_list != null && used_list.Count == 0) ) {
            used_list = baseModel.defList;
        }

        equipElementSlotSelector.SetElements( baseModel.slotList, used_list, onSlotSelected );
    }

    // 進化素材リストのスロット位置を強調表示する
    public virtual void SelectAt( List<int> indexes )
    {
        equipElementSlotSelector.SelectAt( indexes );
    }

    public virtual void SetAtraction( bool isStart, List<ElementSlotModel> usedList = null )
    {
        if( isStart && usedList != null ) {
            equipElementSlotSelector.StartAtraction( usedList );
        } else {
            equipElementSlotSelector.StopAtraction();
        }
    }
}
