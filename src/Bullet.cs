/*
 * Moves a bullet along its local forward axis at Speed units per second and raises Hit with the
 * touched collider on its first trigger contact, then destroys itself.
 */
using System;

using UnityEngine;

public class Bullet : MonoBehaviour {
  public event EventHandler<BulletHitEventArgs> Hit;

  public float Speed;
  public Transform CachedTransform { get; private set; }

  protected virtual void OnHit (BulletHitEventArgs e) {
    if (Hit != null)
      Hit (this, e);
  }

  void Awake() {
    CachedTransform = transform;
  }

  void Update() {
    CachedTransform.Translate(Vector3.forward * Speed * Time.deltaTime);
  }

  void OnTriggerEnter (Collider other) {
    OnHit (new BulletHitEventArgs(other));
    // Destroy takes effect at the end of the frame, so handlers are cleared to stop further
    // contacts in the same step from raising Hit again.
    Hit = null;
    Destroy(this.gameObject);
  }
}

public class BulletHitEventArgs : EventArgs {
  public BulletHitEventArgs(Collider collider) {
    Collider = collider;
  }

  public Collider Collider { get; private set; }
}
