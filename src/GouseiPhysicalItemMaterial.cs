/*
 * Handles a physics-driven material icon. Awake tells the RigidBodyStopper that the body may stop
 * once its linear and angular squared speeds are both below 0.1, and removes LocalGravity when the
 * stopper is about to stop it. Only the first collision plays a sound and raises OnCollided.
 * Disappear strips gravity, force and rigidbody, then tweens the object 100 units up in world
 * space; the tween's completion raises OnDisappeared.
 */
using System;
using UnityEngine;

/// <summary>
/// 物理演算で動かす素材アイコンに設定する
/// </summary>
[RequireComponent(typeof(PrefabLocator))]
[RequireComponent(typeof(RigidBodyStopper))]
public class GouseiPhysicalItemMaterial : MonoBehaviour
{
	public event Action<GouseiPhysicalItemMaterial> OnCollided;

	public event Action<GouseiPhysicalItemMaterial> OnDisappeared;

  RigidBodyStopper _rigidBodyStopper;
  bool collided;
  public RigidBodyStopper rigidBodyStopper { get { return this._rigidBodyStopper; } }
  /// <summary>
  /// Looks up the ItemMaterial through PrefabLocator on every access.
  /// </summary>
  public ItemMaterial itemMaterial { get { return this.GetComponent<PrefabLocator>().GetInstance<ItemMaterial>(); } }

  #region MonoBehaviour
  void Awake()
  {
    this._rigidBodyStopper = GetComponent<RigidBodyStopper>();
    this.rigidBodyStopper.AddUpdateCondition(obj =>
    {
      var rigidbody = obj.rigidbody;
      // Compares squared magnitudes, so 0.1 corresponds to speeds of about 0.316.
      return rigidbody.velocity.sqrMagnitude < 0.1f && rigidbody.angularVelocity.sqrMagnitude < 0.1f;
    });

    this.rigidBodyStopper.willStop += obj =>
    {
      Destroy(this.GetComponent<LocalGravity>());
    };
  }
  #endregion

  #region public
  /// <summary>
  /// 消滅する
  /// </summary>
  public void Disappear()
  {
    // 重力 あれば
    var localGravity = this.GetComponent<LocalGravity>();

    // These components are removed before the tween so physics no longer moves the object while it
    // rises.
    if (localGravity != null)
      Destroy(localGravity);

    // 引力 あれば
    if (this.constantForce != null)
      Destroy(this.constantForce);

    // 剛体 あれば
    if (this.rigidbody != null)
      Destroy(this.rigidbody);

    // iTween sends oncomplete as a message to this GameObject by name, which is how
    // OnAnimationCompleted is reached.
    iTween.MoveBy(this.gameObject, iTween.Hash(
      "name", "DisappearMove",
      "time", 1f,
      "y", 100f,
      "physics", false,
      "space", "world",
      "easetype", iTween.EaseType.easeInCirc,
      "oncomplete", "OnAnimationCompleted"
      ));
  }
  #endregion

  /// <summary>
  /// アニメーションが終了した時に呼ばれる
  /// </summary>
	void OnAnimationCompleted()
	{
		if (this.OnDisappeared != null)
			this.OnDisappeared(this);
	}

  void OnCollisionEnter(Collision collision)
  {
    if (this.collided)
      return;

    // Set before the sound and the event so that only the first collision is ever reported.
    this.collided = true;
    Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.GouseiCollision, 1f, 1f);

		if (this.OnCollided != null)
			this.OnCollided(this);
  }
}
