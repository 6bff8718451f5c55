/*
 * Manages a fixed set of material slots, each a GouseiItemModelContainer created by a
 * PrefabLocator. AddItem stacks an item into the slot already holding an equal item, or else into
 * the first empty slot, and raises that slot's count. RemoveItem resets every matching slot.
 * GetSelectedItems runs as a coroutine that waits while isAnimationPlaying is set, then merges the
 * slots into a dictionary of item to total count. ShootItem sets that flag and spawns a material
 * object for the item; Reset clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;


public class ItemSelectionTray : MonoBehaviour {
    [SerializeField]
    private PrefabLocator[] locators = null;
    [SerializeField]
    private ModelShooter itemShooter = null;
    [SerializeField]
    private ItemMaterial itemMaterialPrefab = null;

    bool isAnimationPlaying = false;

    /// <summary>
    /// Starts with the animation flag cleared and every slot emptied.
    /// </summary>
    void Start()
    {
        Reset();
    }

    public void Reset()
    {
        isAnimationPlaying = false;
        foreach (var l in locators)
        {
            var individualItemModelContainer = l.GetInstance<GouseiItemModelContainer>();
            individualItemModelContainer.Reset();
        }
    }

    /// <summary>
    /// Routes each slot button's callbacks to the given controller's GameObject.
    /// </summary>
    public void SetGUIController(EX2D_GUIController controller)
    {
        foreach (var l in locators)
        {
            var individualItemModelContainer = l.GetInstance<GouseiItemModelContainer>();
            individualItemModelContainer.GetComponent<EX2D_Button>().CallBackClass = controller.gameObject;
        }
    }

    /// <summary>
    /// 選択済みアイテム情報を返す。
    /// </summary>
    public void GetSelectedItems(Action<Dictionary<ItemModel, int>> onModelsSelected)
    {
        StartCoroutine(GetSelectedItemsImpl(onModelsSelected));
    }

    IEnumerator GetSelectedItemsImpl(Action<Dictionary<ItemModel, int>> onModelsSelected)
    {
        // Polls once per frame, so the result reflects slot counts after any running add
        // animation.
        while(isAnimationPlaying)
        {
            yield return null;
        }

        // Slots holding an equal model are merged. For example, two slots with counts 2 and 3 give
        // one entry with count 5.
        var ret = new Dictionary<ItemModel, int>();
        foreach (var l in locators)
        {

            var container = l.GetInstance<GouseiItemModelContainer>();
            var model = container.GetItemInfo();
            int count = container.GetCount();
            if (!ret.ContainsKey(model))
            {
                ret.Add(model, count);
            }
            else
            {
                ret[model] += count;
            }
        }

        if (onModelsSelected != null)
        {
            onModelsSelected(ret);
        }
    }

    /// <summary>
    /// 素材アイテムを追加する
    /// </summary>
    /// <returns>追加先のコンテナ</returns>
    public GouseiItemModelContainer AddItem(ItemModel itemModel, bool shootAnimationEnable = false)
    {
        GouseiItemModelContainer targetContainer = null;
        // An existing slot is preferred so that the same item stacks instead of taking a second
        // slot.
        targetContainer = GetSameItemContainer(itemModel);
        if (targetContainer == null)
        {
            targetContainer = GetEmptyContainer();
            if (targetContainer == null)
            {
                // When no slot matches and none is empty, nothing is added and the caller gets
                // null.
                return null;
            }
        }
        // The item info is set at once, even with animation, so the slot counts as taken before
        // its count rises.
        targetContainer.SetItemInfo(itemModel);
        if (shootAnimationEnable)
        {
            // With animation, the count increment is deferred to the callback handed to ShootItem.
            ShootItem(targetContainer, itemModel, () =>
                {
                    AddItemImpl(targetContainer);
                });
        }
        else
        {
            AddItemImpl(targetContainer);
        }
        return targetContainer;
    }

    void AddItemImpl(GouseiItemModelContainer targetContainer)
    {
        // Each call adds exactly one to the count; the multiplier is reset to 0 and Commit applies
        // the changes.
        int newCount = targetContainer.GetCount() + 1;
        targetContainer.SetCount(newCount);
        targetContainer.SetMultiplier(0f);
        targetContainer.Commit();

    }

    /// <summary>
    /// (主に失敗した場合に)アイテムを削除する
    /// </summary>
    public void RemoveItem(ItemModel itemModel)
    {
        // Unlike AddItem, which touches one slot, this resets every slot whose container equals
        // the model.
        var containers = Array.ConvertAll<PrefabLocator, GouseiItemModelContainer>(locators,
                                        (l) => { return l.GetInstance<GouseiItemModelContainer>(); });

        var removeTargetContainers = Array.FindAll<GouseiItemModelContainer>(containers,
                                                (c) => { return c.Equals(itemModel); });

        foreach (var r in removeTargetContainers)
        {
            r.Reset();
        }

    }

    private void ShootItem(GouseiItemModelContainer targetContainer, ItemModel itemModel, Action onAnimationFinished)
    {

        // GetSelectedItems waits while this is set; Reset clears it.
        isAnimationPlaying = true;
        // Spawns a material object for the item and places it on the GUI model layer.
        var tmpMaterial = (ItemMaterial)Instantiate(itemMaterialPrefab);
        tmpMaterial.SetParam(itemModel);
        tmpMaterial.RegistLayer(LayerMaskDef.GUIModel);
    }

    private GouseiItemModelContainer GetSameItemContainer(ItemModel itemModel)
    {

        // Array.Find yields the first locator whose container equals the model, or null when none
        // does.
        var hold = Array.Find<PrefabLocator>(locators,
                                        delegate(PrefabLocator l)
                                        {
                                            var container = l.GetInstance<GouseiItemModelContainer>();
                                            return container.Equals(itemModel);
                                        }
                                    );
        if (hold != null)
        {
            return hold.GetInstance<GouseiItemModelContainer>();
        }
        return null;
    }


    private GouseiItemModelContainer GetEmptyContainer()
    {
        // Slots are searched in locator order, so the first empty one is filled first.
        foreach (var l in locators)
        {
            var container = l.GetInstance<GouseiItemModelContainer>();
            if (container.Empty())
            {
                return container;
            }
        }

        return null;
    }

}
