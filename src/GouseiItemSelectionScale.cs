/*
 * Manages a ring of item plates that the user scrolls by dragging, and sends added items to those
 * plates. Each plate comes from a PrefabLocator, and one empty ring target is added per plate, so
 * the ring's selected index is also the plate index. An item goes to the plate already holding the
 * same kind, or else to the first empty plate searched from the selected one. The ring then turns
 * to that plate, and events report front-item changes and whether any plate is free. Update copies
 * the ring's rotation onto the scale axis, which the plate swingers read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GouseiItemSelectionScale : MonoBehaviour
{
    #region FIELDS
    [SerializeField]
    private PrefabLocator[] scalePlateLocators;
    [SerializeField]
    private Rigidbody[] scalePlateRigidbodies;
    [SerializeField]
    private Transform scaleAxisTransform;

    [SerializeField]
    private EX2D_Ring scrollRing;

    /// <summary>
    /// Set when a placement leaves no empty plate, so AvailablePlateExists fires only on the change
    /// from full back to having space.
    /// </summary>
    private bool isFull;
    private bool isTouched;
    #endregion

    #region PROPERTIES

    #endregion

    #region EVENTS
    /// <summary>
    /// The arguments are the item, its count and whether the target plate was empty before. Removal
    /// passes count 0, and scrolling passes the item of the newly selected plate.
    /// </summary>
    public event Action<ItemModel, int, bool> FrontItemChanged;
    public event Action<ItemModel, int> FrontItemUpdated;
    public event Action AllPlatesOccupied;
    public event Action AvailablePlateExists;
    #endregion

    #region METHODS
    void Start()
    {
        SetupScrollRing();
        Init();
    }

    void Update()
    {
        scaleAxisTransform.localRotation = scrollRing.transform.localRotation;
    }

    public void Init()
    {
        for (int i = 0; i < scalePlateLocators.Length; i++)
        {
            var locator = scalePlateLocators[i];
            var serializer = locator.GetInstance<GouseiItemScalePlate>();
            // A missing instance ends Init here, so the later plates, the swingers and the ring
            // callback are not set up.
            if (serializer == null)
                return;

            serializer.Init();
            serializer.scaleRigidbody = scalePlateRigidbodies[i];
        }
        var t = GetComponentsInChildren<GouseiItemScalePlateSwinger>(true);
        foreach (var c in t)
            c.Init();

        // Removing the handler before adding it keeps a repeated Init from registering it twice.
        scrollRing.ChangedCallback -= OnScrollRingIndexChanged;
        scrollRing.ChangedCallback += OnScrollRingIndexChanged;
    }

    private void SetupScrollRing()
    {
        // One placeholder transform per plate gives the ring one slot per plate, in the same
        // order.
        for (int i = 0; i < scalePlateLocators.Length; i++)
        {
            var targetObject = new GameObject("ScrollRingTarget" + i);
            scrollRing.Add(targetObject.transform);
        }
        scrollRing.SetRotatePosition();
    }
    //次の関数は現在見ている、大きくなってる乗せておる料理台のやつ
    public ItemModel GetCurrentFrontItem()
    {
        var plate = GetCurrentSelectedPlate();
        return plate.GetItemInfo();
    }

    public int GetCurrentFrontItemCount()
    {
        var plate = GetCurrentSelectedPlate();
        return plate.GetCount();
    }

    public void SetItemFront(ItemModel itemModel)
    {
        int index = GetIndex(GetSameItemPlate(itemModel));
        scrollRing.SetSelectedIndex(index);
    }

    /// <summary>
    /// Counts are summed per key using the dictionary's default comparer for ItemModel, not the
    /// plates' rarity-and-material match; plates with no item are skipped.
    /// </summary>
    public Dictionary<ItemModel, int> GetSelectedItems()
    {
        var result = new Dictionary<ItemModel, int>();

        foreach (var locator in scalePlateLocators)
        {
            var plate = locator.GetInstance<GouseiItemScalePlate>();
            var item = plate.GetItemInfo();
            if (item == null)
                continue;
            var count = plate.GetCount();
            if (!result.ContainsKey(item))
            {
                result.Add(item, count);
            }
            else
            {
                result[item] += count;
            }
        }
        return result;
    }

    public GouseiItemScalePlate AddItem(ItemModel itemModel)
    {
        // Adds one to the plate holding the same kind, or starts an empty plate at 1; it returns
        // null when neither kind of plate exists.
        var plate = GetTargetPlate(itemModel);
        if (plate == null)
            return null;

        SetItemToPlate(itemModel, plate, plate.GetCount() + 1, false);
        return plate;
    }

    public GouseiItemScalePlate SetItem(ItemModel itemModel, int count, bool grayScale = false)
    {
        // A zero or negative count clears every plate holding this kind instead.
        if (count <= 0)
        {
            RemoveAllItems(itemModel);
            return null;
        }

        var plate = GetTargetPlate(itemModel);
        SetItemToPlate(itemModel, plate, count, grayScale);
        return plate;
    }

    private void SetItemToPlate(ItemModel itemModel, GouseiItemScalePlate targetPlate, int count, bool grayScale = false)
    {
        if (targetPlate == null) return;

        // Both checks must run before the plate changes, because SetItemInfo and SetCount alter
        // what Empty and Equals report.
        bool isBeforePlateEmpty = targetPlate.Empty();
        bool isNewItemDifferentFromCurrentSelected = !GetCurrentSelectedPlate().Equals(itemModel);

        targetPlate.SetItemInfo(itemModel);
        targetPlate.SetCount(count);
        targetPlate.grayScale = grayScale;
        targetPlate.Commit();

        // A new or different item turns the ring to its plate and raises FrontItemChanged, while a
        // count change on the item already in front raises FrontItemUpdated.
        if (isBeforePlateEmpty || isNewItemDifferentFromCurrentSelected)
        {
            var index = GetIndex(targetPlate);
            scrollRing.SetSelectedIndex(index);
            if (FrontItemChanged != null)
            {
                FrontItemChanged(itemModel, count, isBeforePlateEmpty);
            }
        }
        else if (FrontItemUpdated != null)
        {
            FrontItemUpdated(itemModel, count);
        }

        if (GetEmptyPlate() == null)
        {
            if (AllPlatesOccupied != null)
            {
                AllPlatesOccupied();
            }
            isFull = true;
        }
        else if (isFull)
        {
            if (AvailablePlateExists != null)
            {
                AvailablePlateExists();
            }
            isFull = false;
        }
    }

    public void RemoveAllItems(ItemModel itemModel)
    {
        var serializers = Array.ConvertAll(scalePlateLocators, l => l.GetInstance<GouseiItemScalePlate>());
        // Every plate matching by rarity and material type is reset, and free space is then
        // reported if the scale was full.
        var matched = Array.FindAll(serializers, (GouseiItemScalePlate c) => c.Equals(itemModel));

        foreach (var m in matched)
            m.Init();

        if (isFull)
        {
            if (AvailablePlateExists != null)
            {
                AvailablePlateExists();
            }
            isFull = false;
        }

        if (FrontItemChanged != null)
            FrontItemChanged(itemModel, 0, false);
    }

    private int GetIndex(GouseiItemScalePlate target)
    {
        // Array.FindIndex returns -1 when no locator's instance is the target.
        var result = Array.FindIndex(scalePlateLocators, l =>
        {
            var instance = l.GetInstance<GouseiItemScalePlate>();
            return instance == target;
        });
        return result;
    }

    private GouseiItemScalePlate GetCurrentSelectedPlate()
    {
        var index = scrollRing.GetSelectedIndex();
        return scalePlateLocators[index].GetInstance<GouseiItemScalePlate>();
    }

    private GouseiItemScalePlate GetTargetPlate(ItemModel itemModel)
    {
        GouseiItemScalePlate targetPlate = null;

        targetPlate = GetSameItemPlate(itemModel);
        if (targetPlate == null)
        {
            targetPlate = GetEmptyPlate();
        }

        return targetPlate;
    }

    private GouseiItemScalePlate GetSameItemPlate(ItemModel itemModel)
    {
        var plate = Array.Find(scalePlateLocators, (l) =>
        {
            var serializer = l.GetInstance<GouseiItemScalePlate>();
            return serializer.Equals(itemModel);
        });
        if (plate != null)
        {
            return plate.GetInstance<GouseiItemScalePlate>();
        }
        return null;
    }

    private GouseiItemScalePlate GetEmptyPlate()
    {
        var index = scrollRing.GetSelectedIndex();
        // The search starts at the selected plate and wraps around: with 5 plates and index 3, the
        // order is 3, 4, 0, 1, 2.
        for (int i = 0; i < scalePlateLocators.Length; i++)
        {
            PrefabLocator plateLocator = scalePlateLocators[(i + index) % scalePlateLocators.Length];
            var plate = plateLocator.GetInstance<GouseiItemScalePlate>();
            if (plate.Empty())
            {
                return plate;
            }
        }
        return null;
    }

    void OnScrollRingIndexChanged(int index)
    {
        // An empty front plate reports a null item with count 0.
        if (FrontItemChanged != null)
            FrontItemChanged(GetCurrentFrontItem(), GetCurrentFrontItemCount(), false);
    }

    public void OnTouchBegin(Vector3 inputPosition)
    {
        isTouched = true;
    }

    public void OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
    {
        // Only horizontal drag turns the ring, and only between OnTouchBegin and Release.
        if (isTouched)
            scrollRing.Drag(deltaPosition.x);
    }

    public void Release()
    {
        isTouched = false;
        scrollRing.Release();
    }
    #endregion
}
