/*
 * Runs a two-stage jump attack as a coroutine. The owner is stopped and frozen, turned to face
 * world forward, then jumps at Target with its first and then second jump attack, waiting for each
 * to land. The first landing damages every live, active character in the owner's sphere that
 * passes the Friends filter. Subclasses hook in through OnRotate, OnJump and OnDrop. The Owner
 * must implement IJumpAttacker and Target must be set before entering.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ジャンプ攻撃ステート
/// </summary>
public abstract class State_Character_JumpAttack : State<CharacterBase> {

	#region プロパティ

	/// <summary>ジャンプ攻撃の回数</summary>
	protected abstract int AttackNumber { get; }

	/// <summary>攻撃対象のキャラクターを取得または設定する。</summary>
	/// <value>攻撃対象のキャラクターを表すCharacterBase型の値。</value>
	public CharacterBase Target { get; set; }

	/// <summary>2段階目のジャンプで出現する位置の、1段階目のジャンプの着地地点からの最小距離を取得する</summary>
	protected virtual float SecondJumpMinRange { get { return 0; } }

	/// <summary>ジャンプAttackerを取得する</summary>
	public IJumpAttacker JumpAttacker { get { return this.Owner as IJumpAttacker; } }
	
	/// <summary>攻撃対象の選び方</summary>
	protected virtual AITargettingParameter AITargettingParameter { get { return AITargettingParameter.Default; } }

	#endregion

	/// <summary>コールバック関数: ステートの開始時に呼ばれます。</summary>
	public override void OnEnter()
	{
		base.OnEnter();

		this.Owner.StopRigidbody();
		// Physics stays frozen for the whole attack; OnExit unfreezes it.
		this.Owner.FreezeRigidbody();

		this.StartCoroutine(this.OnEnterImpl());
	}

	/// <summary>コールバック関数: ステートの終了時に呼ばれます。</summary>
	public override void OnExit() {

		this.Owner.UnfreezeRigidbody();
		
		base.OnExit();
	}

	/// <summary>
	/// 回転のタイミングで呼ばれるメソッド。
	/// </summary>
	protected virtual void OnRotate() {

	}

	/// <summary>
	/// ジャンプのタイミングで呼ばれるメソッド。
	/// </summary>
	/// <param name="nth">ジャンプ回数。1 = 1回目。</param>
	protected virtual void OnJump(int nth) {
		
	}

	/// <summary>
	/// 着弾のタイミングで呼ばれるメソッド。
	/// </summary>
	/// <param name="nth">着弾回数。1 = 1回目。</param>
	protected virtual void OnDrop(int nth) {
		
	}

	/// <summary>
	/// ステートの開始時に呼び出される。
	/// </summary>
	private IEnumerator OnEnterImpl() {

		// The finally blocks run when the iterator finishes or is disposed, clearing Target and
		// detaching Drop handlers.
		try {
			// 回転
			yield return this.Owner.RotateTo(Quaternion.LookRotation(Vector3.forward), 0.5f);

			// Called only after the half-second rotation has finished.
			this.OnRotate();

			// Subscribed before ThrowAt so the landing's Drop event reaches FirstDrop; the inner
			// finally unsubscribes so handlers don't pile up over repeated entries.
			this.JumpAttacker.FirstJumpAttack.Drop += this.FirstDrop;
			try {
				// 最初のジャンプ
				var firstJump = this.JumpAttacker.FirstJumpAttack.ThrowAt(this.Target.CacheTrans.position);

				this.OnJump(1);

				// 1回目の着弾
				yield return firstJump;
			}
			finally {
				this.JumpAttacker.FirstJumpAttack.Drop -= this.FirstDrop;
			}

			// 2回目のジャンプ
			this.JumpAttacker.SecondJumpAttack.Drop += this.SecondDrop;
			try {
				// Aims at Target's position as read after the first landing, not where it stood at
				// the start.
				var secondJump = this.JumpAttacker.SecondJumpAttack.ThrowAt(this.Target.CacheTrans.position);

				this.OnJump(2);

				// 2回目の着弾
				yield return secondJump;
			}
			finally {
				this.JumpAttacker.SecondJumpAttack.Drop -= this.SecondDrop;
			}

			// Both jumps landed: the character waits and its turn ends.
			this.Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
			// Ends the turn only after both landings have been handled.
			this.Owner.Operator.ExecuteOperations(new FinishTurnOperation());
		}
		finally {
			// リソース後処理もろもろ
			this.Target = null;
		}
	}

	/// <summary>
	/// 1回目の着弾のタイミングで呼ばれる。
	/// </summary>
	private void FirstDrop(object sender, System.EventArgs e) {

		// Collects characters overlapping the owner's sphere, keeping those that are active in the
		// hierarchy, alive and pass the Friends filter.
		var targets = Owner.GetSphere().StageObjectsIntersectsWith()
			.GameObjects()
			.Where(go => go.activeInHierarchy)
			.Components<CharacterBase>()
			.Alive()
			.Friends<CharacterBase>();

		var seed = Owner.GetRandomSeed();

		foreach (var target in targets) {
			// Owner must be a Monster here; otherwise monster is null and the next lines throw.
			var monster = Owner as Monster;
			// ElementAtOrDefault falls back to the element type's default when AttackNumber is
			// past the end of AttackPowers.
			var normalAttackInfo = new AttackInfo() {
				Attack = monster.Parameter.AttackPowers.ElementAtOrDefault(AttackNumber),
				Attributes = AttackAttributes.Blow
			};
			var elementalAttackInfo = new AttackInfo() {
				Attack = monster.GetElementAttackPower(AttackNumber),
				Attributes = monster.attributes[0]
			};

			// One operation carries both the blow part and an elemental part that uses the
			// monster's first attribute.
			var createDamageOperation = Owner.CreateDamageOperation(
				target, normalAttackInfo, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE, 0f, 0f, new AttackInfo[] { elementalAttackInfo });
			target.Operator.ExecuteOperations(createDamageOperation);
			monster.PlayAttrEffect(new AttackInfo[] { normalAttackInfo, elementalAttackInfo }, target);

			var player = target as Player;
			// Unity's bool conversion is false for non-players and destroyed objects, so only live
			// Player targets are squashed.
			if (player) {
				player.Squash(true);
			}
		}

		// Subclass hook runs after every target has been damaged.
		this.OnDrop(1);
	}

	/// <summary>
	/// 2回目の着弾のタイミングで呼ばれる。
	/// </summary>
	private void SecondDrop(object sender, System.EventArgs e) {

		this.OnDrop(2);
	}
}
