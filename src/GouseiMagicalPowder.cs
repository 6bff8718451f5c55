/*
 * Runs a powder sprite whose behaviour is delegated to a swappable state object. Awake enters the
 * fog state, and Update and trigger hits are forwarded to whichever state is current. In fog the
 * sprite grows from startSize to endSize, and contact applies the friction drag. Fly switches to
 * the flying state, which pulls the powder toward blackhole with a ConstantForce and makes it
 * disappear once it is near enough or far enough. Disappearing destroys the GameObject and raises
 * PowderDisappeared with this powder.
 */
using UnityEngine;
using System;

/// <summary>
/// 魔法の粉スプライト
/// </summary>
public class GouseiMagicalPowder : MonoBehaviour 
{
  #region MonoBehaviour
  public Transform blackhole;

	[SerializeField]
  private exSprite powderSprite;

	public float startSize = 16;
		
	public float endSize = 256;

	public float scaleDuration = 1.0f;

	/// <summary>
	/// Accumulated from Awake and never reset on a state change, so every state sees the powder's
	/// total lifetime, not the time since that state was entered.
	/// </summary>
	float elapsedTime;

	public float friction = 1.0f;

  IPowderState currentState;
  public event Action<GouseiMagicalPowder> PowderDisappeared;

  void Awake()
  {
    // Entered in Awake so currentState is set before the first Update or trigger event reaches it.
    ChangeState<PowderStateFog>();
  }

  void Update()
  {
    this.elapsedTime += Time.deltaTime;
    this.currentState.Update(Time.deltaTime, elapsedTime);
  }

  void OnTriggerEnter(Collider other)
  {
    this.currentState.OnTriggerEnter(other);
  }
  #endregion

  #region public

  public void Fly()
  {
    ChangeState<PowderStateFlying>();
  }

  /// <summary>
  /// 状態を変更する
  /// </summary>
  public void ChangeState<T>() where T : PowderState, new()
  {
    var state = new T();
    state.owner = this;
    // Copies only the handlers subscribed at this moment. Handlers added to PowderDisappeared
    // later reach only states created after they were added.
    state.Disappeared += this.PowderDisappeared;
    state.Initialize();

    this.currentState = state;
  }
  #endregion

  /// <summary>
  /// 粉スプライトの状態
  /// </summary>
  public abstract class PowderState : IPowderState
  {
    public GouseiMagicalPowder owner;

    public abstract void Initialize();

    public void Update(float deltaTime, float elapsedTime)
    {
      this.UpdateImpl(deltaTime, elapsedTime);
    }

    public void OnTriggerEnter(Collider other)
    {
      this.OnTriggerEnterImpl(other);
    }

		public event Action<GouseiMagicalPowder> Disappeared;

    protected abstract void UpdateImpl(float deltaTime, float elapsedTime);

    protected abstract void OnTriggerEnterImpl(Collider other);

    #region protected
    /// <summary>
    /// 自分を削除する
    /// </summary>
    protected void Disappear()
    {
      // Destroy takes effect at the end of the frame, so the handlers below still receive a usable
      // owner.
      UnityEngine.Object.Destroy(this.owner.gameObject);

      if (this.Disappeared != null)
        this.Disappeared(this.owner);
    }
    #endregion
  }

  public class PowderStateFog : PowderState
  {
    #region implemented abstract members of PowderState
		/// <summary>
		/// Becomes true once 75% of scaleDuration has passed; until then, hits from other powders
		/// do not apply drag.
		/// </summary>
		bool stoppable;

    public override void Initialize()
    {
      owner.powderSprite.width =  owner.startSize;
      owner.powderSprite.height =  owner.startSize;
      owner.powderSprite.Commit();
    }

    #endregion

    protected override void UpdateImpl (float deltaTime, float elapsedTime)
    {
			// Example: startSize 16, endSize 256, scaleDuration 1 and elapsed 0.5 give ratio 0.5
			// and size 8 + 128 = 136. Once ratio passes 1, the last size set is kept.
			var ratio = elapsedTime / owner.scaleDuration;

			if (ratio > 1.0f)
				return;

			if (ratio > 0.75f)
				stoppable = true;

			var size = owner.startSize * (1f -ratio) + owner.endSize * ratio;

      owner.powderSprite.width =  size;
      owner.powderSprite.height =  size;
      owner.powderSprite.Commit();
    }

    protected override void OnTriggerEnterImpl (Collider other)
    {
			// Before stoppable, only colliders without a powder component slow this powder;
			// afterwards any trigger does.
			if (!stoppable && other.GetComponent<GouseiMagicalPowder>() != null)
				return;
			
      owner.rigidbody.drag = owner.friction;
    }
  }

  public class PowderStateFlying : PowderState
  {
    const float forceCoefficient = 0.5f;

    ConstantForce constantForce;
    Vector3 defaultScale;

    #region implemented abstract members of PowderState
    public override void Initialize()
    {
      // The collider is disabled so no further trigger events reach this state while it flies.
      owner.collider.enabled = false;
      constantForce = owner.gameObject.AddComponent<ConstantForce>();

      SetForce();

      owner.powderSprite.width = 16;
      owner.powderSprite.height = 16;

      owner.rigidbody.drag = 0.1f;
      // Moves to a random point up to 1000 units from the world origin, using separate random
      // angles for the X and Y components.
      owner.rigidbody.MovePosition(1000.0f * UnityEngine.Random.Range(0.1f, 1.0f) * new Vector3(
        Mathf.Cos(UnityEngine.Random.Range(0f, Mathf.PI * 2)),
        Mathf.Sin(UnityEngine.Random.Range(0f, Mathf.PI * 2)),
        0f));
      // Captured here so the distance-based scaling in UpdateImpl multiplies the scale the powder
      // had when it began flying.
      this.defaultScale = owner.transform.localScale;
    }

    /// <summary>
    /// 吸引力を上書きする
    /// </summary>
    void SetForce()
    {
      // The force is half the offset to blackhole after MergeZ, so the pull grows with distance.
      this.constantForce.force = forceCoefficient * (this.owner.blackhole.localPosition - this.owner.transform.localPosition).MergeZ(0.0f);
    }
    #endregion

    protected override void UpdateImpl(float deltaTime, float elapsedTime)
    {
      SetForce();
      var distance = (this.owner.blackhole.localPosition - this.owner.transform.localPosition).MergeZ(0.0f).magnitude;
      // Scale is distance over screen height, capped at 2. For example, 540 units away on a
      // 1080-pixel-high screen gives half of defaultScale.
      float scale = Mathf.Min(distance / Screen.height, 2);
      this.owner.transform.localScale = this.defaultScale * scale;

      // 到達したか遠ざかったら
      if (distance < 50.0f || distance > 20000.0f)
        this.Disappear();
    }

    protected override void OnTriggerEnterImpl (Collider other)
    {
    }
  }

  public class PowderStateBlinking : PowderState
  {
    #region implemented abstract members of PowderState
    public override void Initialize()
    {
    }
    #endregion

    protected override void UpdateImpl(float deltaTime, float elapsedTime)
    {
    }

    protected override void OnTriggerEnterImpl (Collider other)
    {
    }
  }

  public class PowderStateFleeting : PowderState
  {
    #region implemented abstract members of PowderState
    public override void Initialize()
    {
    }
    #endregion

    protected override void UpdateImpl(float deltaTime, float elapsedTime)
    {
    }

    protected override void OnTriggerEnterImpl (Collider other)
    {
    }
  }

  /// <summary>
  /// Lets the owner drive any state through per-frame updates and trigger hits alone.
  /// </summary>
  public interface IPowderState
  {
    void Update(float deltaTime, float elapsedTime);
    void OnTriggerEnter(Collider other);
  }
}
