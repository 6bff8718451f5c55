/*
 * Fills a container with physical item models and lets callers jolt them. SpawnItems starts a
 * coroutine that scales the requested counts down toward maxModelCount and spawns one model per
 * spawningInterval, cycling through the spawn points. Each model gets a Rigidbody that falls
 * downward with random spin. Punch gives every spawned model a random velocity and spin scaled by
 * power, and Init clears the powder and the models. Collisions play a sound whose volume grows
 * with impact speed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GouseiItemShakeBottle : MonoBehaviour
{
    private const int maxModelCount = 25;
    private const float spawningInterval = 0.01f;

    [SerializeField]
    private Transform[] itemSpawningPosition;
    /// <summary>
    /// A round-robin index into itemSpawningPosition, kept between calls so that consecutive spawns
    /// move through the points in turn.
    /// </summary>
    private int currentSpawingIndex;
    [SerializeField]
    private ItemMaterial itemMaterialPrefab;
    [SerializeField]
    private GouseiItemShakeBottleSwinger bottleSwinger;

    [SerializeField]
    private Vector3 modelScale = Vector3.one;

    [SerializeField]
    private float initialVelocity = 20;
    [SerializeField]
    private float punchVelocity = 10;
    [SerializeField]
    private float punchAngluerVelocity = 100;
    [SerializeField]
    private GouseiMagicalPowderSpawner powderSpawner;

    private List<GameObject> spawnedObjects;

    #region ITEM_MATERIAL_COLLISION_SOUND_SETTING

    private float lastCollisionTime;

    #region CONSTS

    private const int collisionSoundInterval = 3;
    private const float collisionSoundMaxDuration = 1.5f;

    #endregion

    #endregion

    public void Init()
    {
        powderSpawner.Initialize();
        DestroyAll();
    }

    public void SpawnItems(Dictionary<ItemModel, int> itemsList)
    {
        StartCoroutine(SpawnItemsImpl(itemsList));
    }

    public void SpawnPowder(float power, Vector3 parentVelocity, Color color)
    {
        powderSpawner.Spawn(power, parentVelocity, color);
    }

    private IEnumerator SpawnItemsImpl(Dictionary<ItemModel, int> itemsList)
    {
        // The list is created lazily, so Punch and DestroyAll do nothing before the first spawn.
        if (spawnedObjects == null)
            spawnedObjects = new List<GameObject>();
        var averaged = GetItemsWithAveragedCount(itemsList);
        foreach (var itemModel in averaged.Keys)
        {
            int count = averaged[itemModel];
            for (int i = 0; i < count; i++)
            {
                ItemMaterial spawned = Spawn(itemModel);
                spawnedObjects.Add(spawned.gameObject);
                yield return new WaitForSeconds(spawningInterval);
            }
        }
    }

    private Dictionary<ItemModel, int> GetItemsWithAveragedCount(Dictionary<ItemModel, int> itemsList)
    {
        int count = 0;
        foreach (var c in itemsList.Values)
            count += c;
        // At or below the limit, an unchanged copy is returned.
        if (count <= maxModelCount)
            return new Dictionary<ItemModel, int>(itemsList);
        // Each count is scaled by 25/total and rounded up, so the sum can pass 25: counts of 20
        // and 20 (total 40) become 13 and 13, giving 26 models.
        float ratio = (float)maxModelCount / count;
        var result = new Dictionary<ItemModel, int>();
        foreach (var itemModel in itemsList.Keys)
            result.Add(itemModel, Mathf.CeilToInt(itemsList[itemModel] * ratio));
        return result;
    }

    private ItemMaterial Spawn(ItemModel itemModel)
    {
        ItemMaterial instance = Instantiate(itemMaterialPrefab) as ItemMaterial;
        instance.SetParam(itemModel);
        instance.RegistLayer(LayerMaskDef.GUIModel);
        instance.SetOnCollidedDelegate(obj =>
        {
            // The squared speed is passed on: speed 6 gives 36, a ratio of 0.36, which plays the
            // sound, while speed 4 gives 0.16, which stays silent.
            PlayCollisionSound(obj.GetComponent<Rigidbody>().velocity.sqrMagnitude);
        });

        // The model is parented to the spawn point with zero local position, so it starts exactly
        // there.
        instance.transform.parent = itemSpawningPosition[currentSpawingIndex];
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localScale = modelScale;
        instance.Commit();

        var rigidBody = instance.gameObject.AddComponent<Rigidbody>();
        // Every model starts moving straight down at initialVelocity, with random spin of up to
        // 100 on each axis.
        rigidBody.velocity = new Vector3(0, -initialVelocity, 0);
        rigidBody.angularVelocity = new Vector3(UnityEngine.Random.Range(-100f, 100f), UnityEngine.Random.Range(-100f, 100f), UnityEngine.Random.Range(-100f, 100f));
        rigidBody.collisionDetectionMode = CollisionDetectionMode.Discrete;
        currentSpawingIndex = (currentSpawingIndex + 1) % itemSpawningPosition.Length;
        return instance;
    }

    public void Shake(float power)
    {
        bottleSwinger.Shake(power);
    }

    private void DestroyAll()
    {
        if (spawnedObjects == null)
            return;
        spawnedObjects.ForEach(e => Destroy(e));
        spawnedObjects.Clear();
    }

    public void Punch(float power)
    {
        if (spawnedObjects == null)
            return;
        // Each axis gets its own random value within plus or minus power times the factor: power
        // 0.5 with punchVelocity 10 gives -5..5 per axis.
        var vel = power * punchVelocity;
        var ang = power * punchAngluerVelocity;

        spawnedObjects.ForEach(e =>
        e.rigidbody.velocity = new Vector3(UnityEngine.Random.Range(-vel, vel), UnityEngine.Random.Range(-vel, vel), UnityEngine.Random.Range(-vel, vel)));
        spawnedObjects.ForEach(e =>
        e.rigidbody.angularVelocity = new Vector3(UnityEngine.Random.Range(-ang, ang), UnityEngine.Random.Range(-ang, ang), UnityEngine.Random.Range(-ang, ang)));
    }

    #region ITEM_MATERIAL_COLLISION_SOUND_IMPLITATION

    IEnumerator PlayCollisionSound(int count)
    {
        float elapsed = 0;
        // Plays count/3+1 times about 0.1 s apart, e.g. 3 plays for count 7, and stops early once
        // elapsed, summed from Time.deltaTime, passes 1.5.
        for (int i = 0; i <= count/collisionSoundInterval; ++i)
        {
            if (elapsed > collisionSoundMaxDuration)
                yield break;

            Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.GouseiCollision, 1.0f, 1.0f);
            yield return new WaitForSeconds(0.099999994f);

            elapsed += Time.deltaTime;
        }
    }

    void PlayCollisionSound(float velocity)
    {
        const float minVelocityRatio = 0.25f;
        const float maxModelVelocity = 100;

        // The ratio reaches 1 from a squared speed of 100 upward, and nothing plays below 0.25.
        float velocityRatio = Mathf.Clamp01(velocity / maxModelVelocity);

        if (velocityRatio < minVelocityRatio)
            return;

        // The ratio sets the shared SE player's volume and is also passed to PlayUISE, together
        // with a random value between 0.5 and collisionSoundMaxDuration.
        Singleton<Sounds>.I.m_SEPlayer.volume = velocityRatio;
        Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.GouseiCollision, velocityRatio,
            UnityEngine.Random.Range(0.5f, collisionSoundMaxDuration));
    }

    #endregion

    void OnGUI()
    {
    }
}
