/*
 * Gathers wolf souls near a point back to the owning Wolf. CollectSoul finds stage objects that
 * intersect a sphere and keeps the WolfSoul objects listed in the owner's Souls. For each one it
 * detaches the model, flies it to the owner, calls Recovery on the owner and kills the soul. The
 * ghost trail plays once whether or not any soul was found. CollectTo moves a trail effect along a
 * Bezier curve for one second with the model attached, then removes both effects and the model
 * half a second after arrival.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class WolfSoulCollecter : MonoBehaviour {
  public Wolf Owner { get; private set; }

  void Awake() {
    Owner = GetComponent<Wolf>();
  }

  public void CollectSoul(Vector3 position, float radius) {
    var sphere = new Sphere(position, radius);
    var souls = StageObjectUtils.StageObjectsIntersectsWith(sphere)
                                .Where(s => s is WolfSoul)
                                .Cast<WolfSoul>()
                                .ToList();

    if (souls.Any()) {
      foreach (var soul in souls) {
        // Souls inside the sphere that the owner does not list are left untouched.
        if (!Owner.Souls.Contains(soul)) continue;

        // Unparenting moves the model out of the soul's hierarchy before the soul is killed.
        soul.Model.transform.parent = null;
        CollectTo(soul.Model.transform, Owner.transform);

        Owner.Recovery();
        soul.Kill(Owner);
      }
    }

    Owner.GhostMeshTrail.PlayOneShot();
  }

  Vector3 RandomUp {
    get {
      // Each read makes a new clock-seeded System.Random and returns an upward offset of 1 to 3
      // units.
      var random = new System.Random((int)DateTime.Now.Ticks);
      return Vector3.up * AIUtil.NextFloat(random, 1f, 3f);
    }
  }

  Vector3 RandomRight {
    get {
      // Sideways offset of -8 to 8 units along world X, drawn the same way.
      var random = new System.Random((int)DateTime.Now.Ticks);
      return Vector3.right * AIUtil.NextFloat(random, -8f, 8f);
    }
  }

  void CollectTo(Transform from, Transform to) {
    var randomHeight = RandomUp;
    var randomWidth = RandomRight;
    // Inner control points sit a quarter, half and three quarters of the way, each shifted by the
    // same random up and sideways offsets, so the path bows out above and to one side.
    var curve = new BezierCurve(
      from.position,
      Vector3.Lerp(from.position, to.position, 0.25f) + randomHeight + randomWidth,
      Vector3.Lerp(from.position, to.position, 0.5f) + randomHeight + randomWidth,
      Vector3.Lerp(from.position, to.position, 0.75f) + randomHeight + randomWidth,
      to.position);
    EffectBase trail;
    // The fire wolf gets its own trail effect.
    if (Owner.CharacterType == CHARA_TYPE.WOLF_FIRE) {
      trail = Singleton<EffectManager>.I.CreateEffect(Singleton<EffectManager>.I.EffectParam.WOLF_FIRE_SOUL_TRAIL, curve.Evaluate(0));
    }
    else {
      trail = Singleton<EffectManager>.I.CreateEffect(Singleton<EffectManager>.I.EffectParam.WOLF_SOUL_TRAIL, curve.Evaluate(0));
    }
    // Parenting the model to the trail makes it ride along as the trail moves.
    from.parent = trail.CacheTrans;
    Hashtable ht = new Hashtable ();
    ht["from"] = 0f;
    ht["to"] = 1f;
    ht["time"] = 1f;
    ht ["onupdate"] = (Action<float>)((t) => {
        // The curve is rebuilt from current positions each update, so the path keeps ending on the
        // target even if it moves.
        curve = new BezierCurve(
          from.position,
          Vector3.Lerp(from.position, to.position, 0.25f) + randomHeight + randomWidth,
          Vector3.Lerp(from.position, to.position, 0.5f) + randomHeight + randomWidth,
          Vector3.Lerp(from.position, to.position, 0.75f) + randomHeight + randomWidth,
          to.position);
        trail.CacheTrans.position = curve.Evaluate(t);
      });
    ht ["easetype"] = iTween.EaseType.linear;
    ht ["oncomplete"] = (Action)(() => {
        // On arrival the trail attaches to the target and a combo effect chases it. After 0.5
        // seconds both effects and the carried model are destroyed.
        trail.CacheTrans.parent = to;
        var effect = Singleton<EffectManager>.I.CreateEffect(Singleton<EffectManager>.I.EffectParam.Common_ComboInheritedEffect, to.position);
        effect.GetComponent<Chaser>().Target = to;
        effect.Play();
        AIUtil.InvokeAfterSeconds(this, () => {
            trail.CacheTrans.parent = null;
            Singleton<EffectManager>.I.DestroyEffect(trail);
            Singleton<EffectManager>.I.DestroyEffect(effect);
            Destroy(from.gameObject);
          }, 0.5f);
      });
    iTween.ValueTo(trail.gameObject, ht);
  }
}
