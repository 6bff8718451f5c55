/*
 * Keeps one plate's item and count, and animates physical copies of the item flying onto the plate
 * or vanishing from it. Callers set the item and count, then call Commit, which starts a coroutine
 * that adds or removes one model every modelAnimationDuration until the shown count reaches
 * cachedCount. Shot models are kept in shotItemModels, and models hidden after landing move to
 * disabledItemModels; removals take from the hidden list first. The sibling
 * GouseiItemScalePlateSpring is given the live model count so the plate sinks, and Update keeps
 * the shooter at a fixed height above the target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GouseiItemScalePlate : MonoBehaviour
{
    private const int modelCountLimit = 20;
    /// <summary>
    /// Once shotItemModels holds more than this many entries, each new shot is destroyed when it
    /// arrives instead of staying on the plate.
    /// </summary>
    private const int forceDestroyLimit = 20;
    public Rigidbody scaleRigidbody;

    [SerializeField]
    private float modelAnimationDuration = 0.1f;
    private ItemModel cachedItemModel;
    private int cachedCount;
    [SerializeField]
    private ModelShooter itemShooter;
    [SerializeField]
    private Transform shootTarget;
    [SerializeField]
    private GouseiPhysicalItemMaterial itemMaterialPrefab;
    /// <summary>
    /// Gap between the shooter and the target, measured once in Start and reused every frame by
    /// SetShooterPosition.
    /// </summary>
    private float initialShooterHeight;
    public bool grayScale;

    private List<GameObject> shotItemModels;
    private List<GameObject> disabledItemModels;

    /// <summary>
    /// Count of models treated as present: it rises with each shot and falls with each
    /// disappearance, and it snaps to cachedCount when a coroutine reaches shootLimit.
    /// </summary>
    private int shootCount;
    private const int shootLimit = 25;

    /// <summary>
    /// The lists are built here, before Start, so that Init can destroy their contents whenever it
    /// first runs.
    /// </summary>
    void Awake()
    {
        shotItemModels = new List<GameObject>();
        disabledItemModels = new List<GameObject>();
    }
    void Start()
    {
        initialShooterHeight = itemShooter.transform.position.y - shootTarget.transform.position.y;
        Init();
    }

    void Update()
    {
        SetShooterPosition();
    }

    /// <summary>
    /// Clears the item, both counts and every spawned model, then resets the spring, so Empty
    /// reports true afterwards.
    /// </summary>
    public void Init()
    {
        shootCount = 0;
        cachedItemModel = null;
        cachedCount = 0;
        DestroyAll(shotItemModels);
        DestroyAll(disabledItemModels);
        //料理台をスプリングでゆらゆら
        GetComponent<GouseiItemScalePlateSpring>().Init();
    }

    public void Commit()
    {

        StopAllCoroutines();
        var existingCount = shotItemModels.Count + disabledItemModels.Count;
        existingCount = shootCount;
        // Any running animation is stopped first, so only one coroutine walks the count at a time.
        if (cachedCount != existingCount)
            StartCoroutine(ShootItemsCoroutine(existingCount));
    }

    public void StopAnimation()
    {
        StopAllCoroutines();
    }

    public ItemModel GetItemInfo()
    {
        return cachedItemModel;
    }

    public void SetItemInfo(ItemModel itemModel)
    {
        // Equals here takes the ItemModel overload below, so only a different rarity or material
        // type wipes the plate; an item of the same kind keeps the existing models.
        if (cachedItemModel != null && !Equals(itemModel))
            Init();

        cachedItemModel = itemModel;
    }

    public int GetCount()
    {
        return cachedCount;
    }

    public void SetCount(int count)
    {
        cachedCount = count;
    }

    public bool Empty()
    {
        if (cachedItemModel == null)
            return true;
        if (cachedCount == 0)
            return true;
        // An item with rarity 0 and UNKNOWN material is also treated as empty, so another item can
        // take this plate.
        if (cachedItemModel.GetRarity() == 0 && cachedItemModel.GetMaterialType() == MATERIAL_TYPE.UNKNOWN)
            return true;
        return false;
    }

    public bool Equals(ItemModel itemModel)
    {
        // Items match by rarity and material type, not by reference, and null on either side never
        // matches.
        if (cachedItemModel == null || itemModel == null)
            return false;

        if (cachedItemModel.GetRarity() == itemModel.GetRarity() &&
            cachedItemModel.GetMaterialType() == itemModel.GetMaterialType())
            return true;
        return false;
    }

    private void ShootItem(ItemModel itemModel, bool destroyOnReached, bool forceDestroyOnReached)
    {
        var instance = Instantiate(itemMaterialPrefab) as GouseiPhysicalItemMaterial;
        var model = instance.itemMaterial;
        model.SetParam(itemModel);
        model.RegistLayer(LayerMaskDef.GUIModel);
        model.grayScale = this.grayScale;

        shotItemModels.Add(instance.gameObject);
        instance.OnCollided += (GouseiPhysicalItemMaterial obj) =>
        {
            GetComponent<GouseiItemScalePlateSpring>().SetModelCount(shotItemModels.Count);
        };
        shootCount++;
        // The first callback parents the model to the plate. The second runs on arrival: it either
        // force-stops and destroys the model, or waits for it to come to rest and hides it when
        // destroyOnReached is set.
        itemShooter.Shoot(shootTarget, instance.gameObject,
            false,
            ((GameObject) => { GameObject.transform.parent = transform; }),
            (GameObject) =>
            {
                if (forceDestroyOnReached)
                {
                    var stopper = GameObject.GetComponent<RigidBodyStopper>();
                    stopper.ForceStop();
                    shotItemModels.Remove(instance.gameObject);
                    Destroy(instance.gameObject);
                }
                else
                {
                    // A destroyed object tests false here, so nothing is hooked onto it.
                    if (!GameObject)
                        return;
                    var stopper = GameObject.GetComponent<RigidBodyStopper>();
                    stopper.onStopped += (GameObject obj) =>
                    {
                        if (destroyOnReached)
                            HideItemMaterial(instance);
                    };
                }
            }
        );
    }

    /// <summary>
    /// Hidden models stay alive in disabledItemModels, so a later removal can show and dissolve one
    /// of them without touching the visible ones.
    /// </summary>
    private void HideItemMaterial(GouseiPhysicalItemMaterial itemMaterial)
    {
        disabledItemModels.Add(itemMaterial.gameObject);
        itemMaterial.gameObject.SetActive(false);
        shotItemModels.Remove(itemMaterial.gameObject);
    }

    /// <summary>
    /// Moves one step per pass toward cachedCount, adding when below and removing when above. For
    /// example, startCount 3 and cachedCount 5 shoot two models 0.1 s apart with the default
    /// duration. After shootLimit (25) steps it sets shootCount to cachedCount and stops, so a jump
    /// from 0 to 40 shows only 25 shots.
    /// </summary>
    IEnumerator ShootItemsCoroutine(int startCount)
    {
        int limit = shootLimit;
        int currentExistingCount = startCount;

        while (currentExistingCount != cachedCount)
        {
            if (currentExistingCount < cachedCount)
            {
                // Both flags get the same value: the next shot is destroyed on arrival once the
                // list already holds 21 entries.
                ShootItem(cachedItemModel, shotItemModels.Count > forceDestroyLimit, shotItemModels.Count > forceDestroyLimit);
                currentExistingCount++;
                limit--;
                if (limit <= 0)
                {
                    shootCount = cachedCount;
                    yield break;
                }
            }
            else
            {
                // Hidden models are dissolved first, and visible ones only when none are hidden.
                if (disabledItemModels.Count > 0)
                    DisappearItemMaterial(disabledItemModels, Mathf.Min(shootCount, limit + cachedCount));
                else
                    DisappearItemMaterial(shotItemModels, Mathf.Min(shootCount, limit + cachedCount));
                currentExistingCount--;
                limit--;
                if (limit <= 0)
                {
                    shootCount = cachedCount;
                    yield break;
                }
            }

            yield return new WaitForSeconds(modelAnimationDuration);
        }
    }

    /// <summary>
    /// When the list holds fewer entries than remaining, a random entry is cloned at its pose and
    /// the clone is dissolved, leaving the list unchanged. Otherwise the last entry is removed from
    /// the list and dissolved. For example, 3 entries with remaining 5 clone one entry. Either way
    /// shootCount drops by one, and the object destroys itself when its disappear effect ends.
    /// </summary>
    private void DisappearItemMaterial(List<GameObject> list, int remaining)
    {
        if (list.Count <= 0)
            return;
        GouseiPhysicalItemMaterial itemMaterial = null;
        if (list.Count < remaining)
        {
            var origin = list[UnityEngine.Random.Range(0, list.Count)].GetComponent<GouseiPhysicalItemMaterial>();
            var t = origin.transform;
            itemMaterial = (Instantiate(origin, t.position, t.rotation) as GouseiPhysicalItemMaterial);
            itemMaterial.transform.localScale = t.lossyScale;
            // Setting parent afterwards keeps the world transform, so the clone ends at the
            // origin's world scale.
            itemMaterial.transform.parent = t.parent;
            var itemMat = itemMaterial.itemMaterial;
            var itemMatOrigin = origin.itemMaterial;
            itemMat.SetParam(itemMatOrigin.itemModel);
            itemMat.RegistLayer(LayerMaskDef.GUIModel);
            itemMat.grayScale = this.grayScale;

            GetComponent<GouseiItemScalePlateSpring>().SetModelCount(shotItemModels.Count);
        }
        else
        {
            var last = list.Count - 1;

            itemMaterial = list[last].GetComponent<GouseiPhysicalItemMaterial>();
            list.Remove(itemMaterial.gameObject);
            GetComponent<GouseiItemScalePlateSpring>().SetModelCount(shotItemModels.Count);
        }

        // Hidden entries are reactivated so that the disappear effect can be seen.
        itemMaterial.gameObject.SetActive(true);
        itemMaterial.OnDisappeared += delegate
        {
            Destroy(itemMaterial.gameObject);
        };
        itemMaterial.Disappear();
        shootCount--;
    }

    private void SetShooterPosition()
    {
        // Offsets along the plate's rotated up axis, so the shooter follows the plate as it tilts.
        itemShooter.transform.position = shootTarget.transform.position +
                                         transform.rotation * Vector3.up * initialShooterHeight;
    }

    private void DestroyAll(List<GameObject> list)
    {
        foreach (var e in list)
            Destroy(e);
        // Destroy only takes effect at the end of the frame, so the list is cleared at once to
        // drop the references.
        list.Clear();
    }
}
