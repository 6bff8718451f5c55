/*
 * Fires a bullet toward a point. The owner first turns toward the target, then a bullet from the
 * subclass's prefab is created at the spawn point with this object's rotation. Any CharacterBase
 * it hits takes damage from Owner using AttackNumber.
 */
using System.Collections;

using UnityEngine;

public abstract class Shooter : MonoBehaviour {
  public Coroutine ShootAt(Vector3 targetPoint) {
    return StartCoroutine(ShootAtImpl(targetPoint));
  }

  IEnumerator ShootAtImpl(Vector3 targetPoint) {
    yield return this.Owner.LookAtPoint(targetPoint, 1f);
    var prefab = GetBulletPrefab();
    var position = GetBulletSpawnPoint();
    // Bullet moves along its forward axis, so this rotation sets its heading.
    var bullet = (Bullet)Instantiate(prefab, position, this.transform.rotation);
    bullet.Hit += (sender, e) => {
      var hitCharacter = e.Collider.GetComponent<CharacterBase>();
      if (hitCharacter) {
        hitCharacter.Status.Damage(this.Owner, this.AttackNumber, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE);
      }
    };
  }

  protected abstract CharacterBase Owner { get; }
  protected abstract int AttackNumber { get; }

  protected abstract Bullet GetBulletPrefab();

  protected virtual Vector3 GetBulletSpawnPoint() {
    return this.transform.position;
  }
}
