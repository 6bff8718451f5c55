/*
 * Spawns children around this object and throws each to a random point on the ground plane, one at
 * a time, with Cooldown between throws. ScatterChildren starts a coroutine that picks an angle
 * within CentralAngle of the object's facing and a distance between MinRange and MaxRange. It
 * skips directions blocked by a wall or, when ChildRadius is positive, by another stage object.
 * Otherwise the subclass's CreateChild supplies an object whose Throwable is thrown at the point.
 * Created children collect in Children, and the coroutine finishes with the last throw.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public abstract class ChildScatter : MonoBehaviour {
  public float ChildRadius;
  public float MinRange;
  public int ChildrenPerOnShot = 10;
  public float MaxRange = 10f;
  public float Cooldown = 0.1f;
  public float CentralAngle = 360f;

  List<GameObject> _children = new List<GameObject>();
  public List<GameObject> Children { get { return _children; } }

  public Coroutine ScatterChildren() {
    return StartCoroutine(ScatterChildrenImpl());
  }

  void OnDrawGizmos() {
    Gizmos.color = Color.yellow;
    // A Y scale of zero flattens the wire spheres into ground circles showing the minimum and
    // maximum range.
    Gizmos.matrix = Matrix4x4.TRS(transform.position, Quaternion.identity, new Vector3(1, 0, 1));
    Gizmos.DrawWireSphere(Vector3.zero, MinRange);
    Gizmos.DrawWireSphere(Vector3.zero, MaxRange);
  }

  IEnumerator ScatterChildrenImpl() {
    int i = 0;
    Coroutine lastThrowing = null;
    while (i < ChildrenPerOnShot) {
      float range = Random.Range(MinRange, MaxRange);
      var origin = this.transform.position;
      // Angle is measured from world +X in the XZ plane: 90 minus the yaw points along the facing,
      // so yaw 0 gives direction (0,0,1) and yaw 90 gives (1,0,0), then the random spread is
      // added.
      float angle = 90f;
      angle += -this.transform.rotation.eulerAngles.y;
      angle += GenerateChildAngle(i);
      angle *= Mathf.Deg2Rad;
      var direction = new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle));

      // A direction blocked by a wall within range is dropped and retried on the next frame,
      // without counting.
      if (Physics.Raycast(origin, direction, range, 1 << Layers.GetLayer("Wall"))) { yield return null; continue; }

      if (ChildRadius > 0) {
        var hits = Physics.SphereCastAll(origin, ChildRadius, direction, range, 1 << Layers.GetLayer("StageObject"));
        // Hits on this object's own collider are ignored; any other stage object along the
        // sphere's path rejects the direction, which is retried next frame.
        if (hits.Any((hit) => { return hit.collider.gameObject != this.gameObject; })) { yield return null; continue; }
      }

      var spawnPoint = GetChildSpawnPoint(direction);
      var character = CreateChild(spawnPoint);
      _children.Add(character);

      var throwable = character.GetComponent<Throwable>();
      var targetPoint = origin + direction * range;
      lastThrowing = throwable.ThrowAt(targetPoint);

      i++;
      yield return new WaitForSeconds(Cooldown);
    }
    // Waiting on the last throw's coroutine makes the scatter end only when the final throw has
    // finished.
    yield return lastThrowing;
  }

  protected virtual Vector3 GetChildSpawnPoint(Vector3 direction) {
    return this.transform.position;
  }

  protected abstract GameObject CreateChild(Vector3 spawnPoint);

  float GenerateChildAngle(int numberOfChild) {
    return UnityEngine.Random.Range(-CentralAngle / 2, CentralAngle / 2);
  }
}
