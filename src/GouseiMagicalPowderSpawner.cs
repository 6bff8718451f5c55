/*
 * Spawns bursts of powder sprites around spawnerCenter, keeps them in a capped ring list, and
 * later sends them all toward blackhole. Spawn gives each powder a random outward velocity, a
 * spin, the given color and a size scaled by power, then may start a sound coroutine. Fly forwards
 * to each tracked powder's Fly. When a powder reaches or leaves the hole, OnPowderDisappeared
 * removes it from the list. Initialize destroys every tracked powder and resets the sound counter.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;
#pragma warning disable 162, 219

public class GouseiMagicalPowderSpawner : MonoBehaviour
{
	/// <summary>
	/// 一度に生成するオブジェクトの個数
	/// </summary>
	[SerializeField]
  private int spawnCountAtOnce = 5;

	[SerializeField]
  private GouseiMagicalPowder powderPrefab;

	[SerializeField]
  private float spawningRadius = 10.0f;

	/// <summary>
	/// 生成時の速度
	/// </summary>
	[SerializeField]
  private float averageVelocity = 10.0f;

	/// <summary>
	/// 生成時の角速度
	/// </summary>
	[SerializeField]
  private float averageAngularVelocity = 10.0f;

	/// <summary>
	/// 生成位置の基準位置
	/// </summary>
  public Transform spawnerCenter;

	/// <summary>
	/// 拡大する時間
	/// </summary>
	[SerializeField]
  private float averageScaleDuration = 3.0f;

  [SerializeField] 
	private Transform blackhole;

  [SerializeField]
  private LayerMaskDef cameraLayer;

	/// <summary>
	/// 効果音を同時に再生する数
	/// </summary>
	const int maxSoundCount = 5;

	/// <summary>
  /// 効果音を再生する間隔
  /// </summary>
	const float soundIntervalSeconds = 0.5f;

  /// <summary>
  /// 空気抵抗
  /// </summary>
  [SerializeField]
  private float drag = 1.0f;

	[SerializeField]
  private float minSpriteObjectScale = 1.0f;

  [SerializeField]
  private float maxSpriteObjectScale = 25.0f;

	[SerializeField]
	float inertiaPower = 1f;

	/// <summary>
	/// Built in Awake from powderPrefab, so Spawn, Fly and DestroyAll all depend on Awake having
	/// run.
	/// </summary>
	GouseiMagicalPowderRingList spawnedPowders;

	/// <summary>
	/// 再生中の効果音の数
	/// </summary>
	int currentSoundPlayingCount = 0;

  #region MonoBehaviour
  void Awake()
  {
    this.spawnedPowders = new GouseiMagicalPowderRingList(this.powderPrefab);
  }
  #endregion

  #region public
  /// <summary>
  /// 残っているスプライトを破棄する
  /// </summary>
  public void Initialize()
  {
		DestroyAll();

		currentSoundPlayingCount = 0;
  }

  /// <summary>
  /// スプライトを中心から外側へ飛散させる
  /// </summary>
	/// <param name="power">items満タン時を 1 とした時の定着したアイテムリストの係数</param>
  /// <param name="parentVelocity">速度継承用</param>
  /// <param name="color">色</param>
  public void Spawn(float power, Vector3 parentVelocity, Color color)
  {
    // Dividing the Y component by the aspect ratio flattens the spread vertically; at 16:9 the
    // ratio is about 1.78, so Y shrinks to about 0.56.
    var ratio = (float)Screen.width / (float)Screen.height;

    // Used only to build the new instances' names, which count on from the list size at the start
    // of this burst.
    int currentCount = spawnedPowders.Count();

    for (int i = 0; i < spawnCountAtOnce; i++)
    {
			// Inherits inertiaPower times the parent's velocity, plus an outward push of 1 to 2
			// times averageVelocity along two separately chosen random angles.
			Vector3 velocity = inertiaPower * parentVelocity
        + averageVelocity * UnityEngine.Random.Range(1.0f, 2.0f) * new Vector3(
          Mathf.Cos(UnityEngine.Random.Range(0f, Mathf.PI * 2)),
          Mathf.Sin(UnityEngine.Random.Range(0f, Mathf.PI * 2))/ratio,
          0f);

      Vector3 anglarVelocity = averageAngularVelocity * UnityEngine.Random.Range(0f, 5f) * new Vector3(
        0f,
        0f,
        UnityEngine.Random.Range(-1.0f, 1.0f));
      
			// The lambda captures this iteration's velocity and spin. Once the ring list is full,
			// it reconfigures an existing powder instead of a new instance.
			spawnedPowders.Add(instance =>
      {
        instance.transform.parent = this.transform;
        // power is clamped to 0..1; with the default 1 and 25, power 0.5 gives a uniform scale of
        // 13.
        instance.transform.localScale = Mathf.Lerp(minSpriteObjectScale, maxSpriteObjectScale, Mathf.Clamp01(power)) * Vector3.one;
        instance.rigidbody.velocity = velocity;
        instance.rigidbody.angularVelocity = anglarVelocity;
        instance.friction = this.drag;

        var magnitude = velocity.sqrMagnitude;
        // Dividing by the squared magnitude places the powder spawningRadius / speed from the
        // center along its velocity, so faster powders start closer: speed 20 with radius 10 gives
        // 0.5 units.
        instance.transform.position = this.spawnerCenter.position + this.spawningRadius * velocity / magnitude;

        // Multiplies the powder's existing endSize by a random factor between 1 and 2.
        instance.endSize *= UnityEngine.Random.Range(1f, 2f);
        instance.scaleDuration = this.averageScaleDuration;
				instance.blackhole = blackhole;

        instance.PowderDisappeared += this.OnPowderDisappeared;

        instance.GetComponentInChildren<exSprite>().color = color;
        instance.gameObject.SetLayer(cameraLayer.ToString());
        instance.name = (currentCount + i).ToString();
      });
		}

		// Starts the sound only while the counter is zero; Initialize resets the counter.
		if (currentSoundPlayingCount == 0)
			StartCoroutine(PlaySoundCoroutine());
  }

  /// <summary>
  /// blackholeへ向かって飛ばす
  /// </summary>
  public void Fly()
  {
    spawnedPowders.ForEach(p => p.Fly());
  }
  #endregion

  /// <summary>
  /// 消滅した魔法の粉がパラメータとして渡されるため、リストから除く
  /// </summary>
  void OnPowderDisappeared(GouseiMagicalPowder powder)
  {
    this.spawnedPowders.Remove(powder);
  }

  /// <summary>
  /// 魔法の粉をすべて消す。
  /// </summary>
  void DestroyAll()
  {
    // The null check covers Initialize being called before Awake has built the list.
    if (spawnedPowders != null)
      spawnedPowders.Clear();
  }

  /// <summary>
  /// 一瞬だけSEを再生する
  /// </summary>
  IEnumerator PlaySoundCoroutine()
  {
    // Plays one sound per run, up to maxSoundCount in total, then waits soundIntervalSeconds
    // before the coroutine ends.
    if (currentSoundPlayingCount < maxSoundCount)
    {
      Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.GouseiMagicalPowder, 1f, 1f);
      currentSoundPlayingCount++;
      yield return new WaitForSeconds(soundIntervalSeconds);
    }
  }

  public class GouseiMagicalPowderRingList
  {
    const int maxListCount = 50;

    List<GouseiMagicalPowder> list;
    GouseiMagicalPowder prefab;
    int currentIndex;

    public GouseiMagicalPowderRingList(GouseiMagicalPowder prefab)
    {
      this.list = new List<GouseiMagicalPowder>(maxListCount);
      this.prefab = prefab;
    }

    /// <summary>
    /// While the list holds fewer than 50 entries, a new instance is created, configured and added.
    /// After that, currentIndex modulo 50 picks an existing entry to reconfigure, so the 51st Add
    /// reuses index 50 % 50 = 0. currentIndex advances in both cases.
    /// </summary>
    public void Add(Action<GouseiMagicalPowder> applyToInstance)
    {
      if (list.Count < maxListCount)
      {
        var instance = (GouseiMagicalPowder)UnityEngine.Object.Instantiate(prefab);

        if (applyToInstance != null)
          applyToInstance.Invoke(instance);

        list.Add(instance);
      }
      else
      {
        var instance = list[currentIndex % maxListCount];
        applyToInstance.Invoke(instance);
      }

      currentIndex ++;
    }

    public void Remove(GouseiMagicalPowder instance)
    {
      list.Remove(instance);
    }

    public void ForEach(Action<GouseiMagicalPowder> proc)
    {
      list.ForEach(proc);
    }

    /// <summary>
    /// Destroys every tracked GameObject, then starts a fresh list and sets currentIndex to zero so
    /// reuse starts again from index 0.
    /// </summary>
    public void Clear()
    {
      list.ForEach(p => UnityEngine.Object.Destroy(p.gameObject));
      list.Clear();

      this.list = new List<GouseiMagicalPowder>(maxListCount);
      currentIndex = 0;
    }

    public int Count()
    {
      return list != null ? this.list.Count : 0;
    }
  }
}
