/*
 * Character state that charges toward a target point. On entry it turns toward the point, then
 * moves at MoveSpeed until the move ends, a collision occurs or 15 seconds pass. A collision with
 * an opposing character stops the body and calls the subclass's Attack. Any other collision knocks
 * the owner back along the contact normal, then runs a default state operation and a finish-turn
 * operation. Before moving, objects already overlapping the owner, other than opponents, are
 * marked as touched on the collision detector.
 */
using UnityEngine;
using System.Linq;

public abstract class ChargeStateBase : StateWithSession, IKnockBackObserver, IComponentInterface
{
	const	float timeouttime = 15f;

	float timer=0f;
	/// <summary>
	/// Must be set before the state is entered. OnExit resets it to null, so each entry needs a
	/// fresh point.
	/// </summary>
	Vector3? _targetPoint;
	bool _moving;
	
	public float MoveSpeed = 25;

	public Vector3?	TargetPoint
	{
		get { return _targetPoint; }
		set { _targetPoint = value; }
	}

	public override void OnEnter()
	{
		base.OnEnter();
		timer=0f;

		Owner.CollisionDetector.ClearCache();
		// With no target, the state ends at once with a default state operation and a turn finish,
		// and the overlap marking below is skipped.
		if (TargetPoint == null) {
			Debug.LogWarning("ChargeAttackState has no target point!", this);
			Owner.Operator.ExecuteOperations(
													new CharacterStateOperation(),
													new FinishTurnOperation()
			);
			return;
		} else {
			StartMovingToPoint(_targetPoint.Value);
		}
		
		Owner.CollisionDetector.ClearCache();
		// The overlap check covers only the StageObject and Wall layers.
		int mask = (1 << Layers.GetLayer("StageObject"))
				| (1 << Layers.GetLayer("Wall"));
		// Intersection from the useless sphere collider itself collider
		foreach (GameObject go in StageObjectUtils.GameObjectsIntersectsWith(Owner.GetSphere(), mask))
		{
			if (go == Owner.gameObject) {
				continue;
			}
			
			StageObjectBase otherStageObject = go.GetComponent<StageObjectBase>();
			// Opponents are left unmarked. Same-side objects, and objects without a
			// StageObjectBase, are marked as already touched.
			if (otherStageObject && otherStageObject.PlayerType != Owner.PlayerType)
			{
				continue;
			}
			Owner.CollisionDetector.MarkObjectAsTouched(go.gameObject);
		}	
	}

	public override void OnExit()
	{
		TargetPoint = null;
		_moving = false;
		Owner.CollisionDetector.ClearCache();
		base.OnExit();
	}

	public void OnCharacterCollisionEnter(CharacterCollisionInfo collisionInfo)
	{
		_moving = false;
		Owner.StopRigidbody();
		Owner.FreezeRigidbody();
		CharacterBase chara = Owner.CollisionDetector.LastHitCharacter;
		if ((chara) && (chara.PlayerType != Owner.PlayerType))
		{
			Owner.CacheTrans.LookAt(chara.CacheTrans);
			Attack(chara);
		} else {
			// knockback to opposite side
			YieldInstruction co = Owner.StartKnockBack(collisionInfo.Contacts.First().normal, 1f, 0.4f);
			InvokeAfterCoroutineWithinSession(co, () => {
				Owner.Operator.ExecuteOperations(
						new CharacterStateOperation(),
						new FinishTurnOperation()
				);
			});
		}
	}

	protected abstract void Attack(CharacterBase target);
	
	void FixedUpdate()
	{
		// Inside FixedUpdate, Time.deltaTime returns the fixed step, so the timer counts physics
		// time since entry.
		timer+=Time.deltaTime;
			if(timer>=timeouttime){
				Owner.State.Change(Logic_Character_State.STATE.WAIT);
				Owner.Operator.ExecuteOperations(
														new FinishTurnOperation()
				);
			}

		if (_moving)
		{
			// When UpdateMove returns false, the move has ended without a collision, so the owner
			// goes back to WAIT and the turn finishes.
			if (!Owner.Move.UpdateMove())
			{
				_moving = false;
				Owner.State.Change(Logic_Character_State.STATE.WAIT);

				Owner.Operator.ExecuteOperations(
														new FinishTurnOperation()
				);
			}
		}
	}

	void StartMovingToPoint(Vector3 point)
	{
		YieldInstruction co = Owner.RotateTo(Quaternion.LookRotation(point - Owner.CacheTrans.position), 0.3f);
		// Movement starts only after the 0.3-second turn completes. The distance is measured at
		// that moment from the owner's current position.
		InvokeAfterCoroutineWithinSession(co, () => {
			float distance = (point - Owner.CacheTrans.position).magnitude;
			Owner.Move.StartMove(MoveSpeed, distance);
			_moving = true;
		});
	}
}
