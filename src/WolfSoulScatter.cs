/*
 * Scatters new wolf souls from the owner to a set of points. For each point, Scat creates a soul
 * gimmick there, detaches its model and moves the model to the owner's position with a random
 * scale of 4 to 10. It deactivates the soul object and tweens the model along a randomized Bezier
 * curve to the point raised to ScatterHeight. IsScattering reports true while any of the owner's
 * souls still carries an iTween component on its model.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class WolfSoulScatter : MonoBehaviour {
  public Wolf Owner { get; private set; }
  public const float ScatterHeight = 2f;
  float ScatterSpeed = 1f;

  void Awake() {
    Owner = GetComponent<Wolf>();
  }

  public bool IsScattering() {
    return Owner.Souls.Where(s => s.Model.GetComponent<iTween>()).Any();
  }

  public void Scat(Vector3[] points) {
    foreach (var p in points) {
      var from = Owner.CacheTrans.position;
      var soul = (WolfSoul)GimmickCreator.Create(Owner.GetSoulResource(), p, Owner);
      soul.Model.transform.parent = null;
      soul.Model.transform.position = from;
      soul.Model.transform.localScale = Vector3.one * UnityEngine.Random.Range(4f, 10f);
      soul.gameObject.SetActive(false);
      // The model flies to the point's X and Z at height ScatterHeight (2).
      ScatTo(soul.Model.transform, p.YReplacedBy(ScatterHeight));
    }
  }

  void ScatTo(Transform target, Vector3 to) {
    var from = target.position;
    var random = new System.Random((int)DateTime.Now.Ticks);
    // Upward bulge drawn between the owner's height and ScatterHeight, with a sideways offset of
    // -3 to 3 along world X.
    var randomHeight = Vector3.up * AIUtil.NextFloat(random, Owner.CacheTrans.position.y, ScatterHeight);
    var randomWidth = Vector3.right * AIUtil.NextFloat(random, -3f, 3f);
    var curve = new BezierCurve(
      from,
      Vector3.Lerp(from, to, 0.25f) + randomHeight + randomWidth,
      Vector3.Lerp(from, to, 0.5f) + randomHeight + randomWidth,
      Vector3.Lerp(from, to, 0.75f) + randomHeight + randomWidth,
      to);
    var ht = new Hashtable();
    ht["from"] = 0f;
    ht["to"] = 1f;
    // iTween's speed rather than a fixed time sets how long the flight takes.
    ht["speed"] = ScatterSpeed;
    ht["onupdate"] = (Action<float>)((t) => {
        curve = new BezierCurve(
          from,
          Vector3.Lerp(from, to, 0.25f) + randomHeight + randomWidth,
          Vector3.Lerp(from, to, 0.5f) + randomHeight + randomWidth,
          Vector3.Lerp(from, to, 0.75f) + randomHeight + randomWidth,
          to);
        target.position = curve.Evaluate(t);
      });
    ht["oncomplete"] = (Action)(() => {
      });
    ht["easetype"] = iTween.EaseType.easeOutCirc;
    iTween.ValueTo(target.gameObject, ht);
  }
}
