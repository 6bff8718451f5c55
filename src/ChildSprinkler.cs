/*
 * Throws spawned children onto a shuffled set of grid points around this object, one every
 * Cooldown seconds. Points is built lazily on first read from AIUtil.GridPointsSpherePlacable on
 * the Stage. It is filtered to MaxRange, shuffled with a seeded System.Random and capped at
 * ChildrenPerOneShot. SprinkleChildrenImpl consumes the points front to back by reassigning
 * Points, then clears it so the next sprinkle builds a new set.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using UnityEngine;

public abstract class ChildSprinkler : MonoBehaviour {
  public float ChildRadius;
  public int ChildrenPerOneShot = 10;
  public float Cooldown = 0.5f;
  public float GridSize = 1f;
  public float Randomness;
  public float MaxRange = 10f;
  public int? RandomSeed;

  List<GameObject> _children = new List<GameObject>();
  public List<GameObject> Children { get { return _children; } }

  Vector3[] _targetPoints;

  IEnumerable<Vector3> points;

  public Coroutine SprinkleChildren() {
    return StartCoroutine(SprinkleChildrenImpl());
  }

  void OnDrawGizmos() {
    if (_targetPoints == null) return;
    Gizmos.color = Color.yellow;
    foreach (var p in _targetPoints) {
      Gizmos.DrawWireSphere(p, ChildRadius);
    }
  }

  public IEnumerable<Vector3> Points {
    get {
      if (points != null) return points;

      var origin = this.transform.position;

      // A set RandomSeed makes the shuffle repeatable; without one the current tick count seeds
      // it.
      int seed = RandomSeed != null ? (int)RandomSeed : (int)DateTime.Now.Ticks;
      var random = new System.Random(seed);

      points = AIUtil.GridPointsSpherePlacable(Singleton<Stage>.I, GridSize, ChildRadius, Randomness, random);
      // Squared distances avoid a square root; ToArray fixes the shuffled order so later reads of
      // Points see the same sequence instead of a new shuffle.
      points = points.Where(p => (p - origin).sqrMagnitude <= MaxRange * MaxRange)
                           .OrderBy(p => random.NextDouble())
                           .Take(ChildrenPerOneShot)
                           .ToArray();
      return points;
    }
    set {
      points = value;
    }
  }

  protected abstract GameObject SpawnChild();

  protected virtual IEnumerator SprinkleChildrenImpl() {
    // Snapshot for the gizmos, since Points shrinks as it is consumed.
    _targetPoints = Points.ToArray();
    YieldInstruction lastThrowing = null;
    while (Points.Any()) {
      var point = Points.First();
      Points = Points.Skip(1);

      var child = SpawnChild();
      // A null from SpawnChild uses up that point without a throw but still waits the cooldown.
      if (child != null) {
        _children.Add(child);

        var throwable = child.GetComponent<Throwable>();
        lastThrowing = throwable.ThrowAt(point);
      }

      yield return new WaitForSeconds(Cooldown);
    }

    yield return lastThrowing;

    // randam valueの再計算などをしたいので消しておく
    _targetPoints = null;
    Points = null;

    OnSprinkleChildrenCompleted();
  }

  /// <summary>
  /// Hook run after the last throw has finished and the points have been cleared.
  /// </summary>
  protected virtual void OnSprinkleChildrenCompleted() { }
}
