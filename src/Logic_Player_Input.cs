/*
 * Turns a mouse or touch drag into slingshot operations for the player character. Each frame,
 * Update decides whether this player may aim now, then either runs UpdateInput or cancels a pull
 * in progress. UpdateInput projects the touch onto the floor and starts a pull when a new touch
 * lands near the character. It then sends PULL once, UPDATE every frame, and RELEASE or CANCEL
 * when the touch ends. The handler set in Init keeps _updatedLastFrame, which gates both the first
 * PULL and the release.
 */
using UnityEngine;
using System.Linq;
/// <summary>
/// プレイヤーキャラの攻撃入力処理機能
/// </summary>	
public class Logic_Player_Input : Logic_Character_Base {
	/// <summary>
	/// The touch's distance from the character is divided by this and clamped to 0..1, so 2.5 units
	/// or more gives full power and 1.25 units gives 0.5.
	/// </summary>
	private const float INPUT_POWER_MAX = (250f / 100f);
	
	/// <summary>
	/// A pull only starts when the first touch lands within the character's radius plus this
	/// margin.
	/// </summary>
	private const float INPUT_RADIUS_OFFSET = 0.85f;
	
	/// <summary>
	/// Size of the ring of past directions; CalcAverageDirection averages these with the latest
	/// one, four vectors in all.
	/// </summary>
	private const int SAVE_OLD_DIRECTIONS_NUM = 3;
	
	private Vector3?		_dragStartPos;
	
	/// <summary>
	/// Floor point from the previous frame, or null when there was no floor hit; null here marks a
	/// touch that has just begun.
	/// </summary>
	private Vector3?		_prevTouchPos;
	
	/// <summary>
	/// ゴムひっぱり状態かどうか
	/// </summary>
	private bool			_isPulling;
	
	/// <summary>
	/// 直前のフレームでAttackHoldOpをInvoke済みかどうか
	/// </summary>
	private bool			_updatedLastFrame;

	/// <summary>
	/// 移動方向
	/// 一度もドラッグしていない時はVector3.zero
	/// </summary>
	private Vector3 _lastDirection;

	/// <summary>
	/// 移動距離
	/// </summary>
	private float _lastPower;

	/// <summary>
	/// 直近の入力方向を保存する
	/// 連続入力やUpdateの処理が高速なため
	/// 一瞬の入力遅れやで操作ミスが頻発するのを抑制する
	/// </summary>
	private Vector3[] _oldDirections = new Vector3[SAVE_OLD_DIRECTIONS_NUM];
	
	/// <summary>
	/// プレイヤーキャラ固有装備品
	/// </summary>
	public Player  Owner { get { return (Player)base.Owner; } }
	
	/// <summary>
	/// ゴムひっぱり状態かどうかプロパティ
	/// </summary>
	public bool IsPulling { get { return _isPulling; } }

	/* Public Methods */
	
	/// <summary>
	/// 外部からの入力を強制中断
	/// </summary>
	public void ClearInput()
	{
		_isPulling = false;
	}	

	/// <summary>
	/// AttackHoldOpを直前のフレームでInvoke済みかどうか
	/// </summary>
	public override void Init (CharacterParameter parameter)
	{
		// Runs for each executed batch: the flag is true only if the batch holds an UPDATE rubber
		// operation, so a PULL or CANCEL batch sets it back to false.
		Owner.Operator.OperationsExecuted += (sender, e) =>
		{
			var updateRubberStateOps = from op in
				e.Operations.Select((op) => new { op, rubberStateOperation = op as PlayerRubberStateOperation })
						where op.rubberStateOperation != null
						where op.rubberStateOperation.RubberState == RUBBER_STATE.UPDATE
						select op.op;

			_updatedLastFrame = updateRubberStateOps.Any();
		};
	}
	
	/* Private Methods */
	
	/// <summary>
	/// PerFrame Update
	/// </summary>
	private void Update ()
	{
		// Locked input skips everything, including the cancel below, so a pull in progress is left
		// as it is.
		if (Singleton<InputManager>.I.InputLock.IsLocked)
			return;

		if(Singleton<CoopManager>.I.IsCoop)
		{
			// During an all-sling skill, only the controllable player's own input is read, with no
			// turn or state check and no cancel.
			if(AllSlingSkillHelper.IsAllSlingSkillActive(this.Owner))
			{
				if (Singleton<CoopManager>.I.IsControllablePlayer(this.Owner.Id))
				{
					this.UpdateInput();
				}
			}
			else
			{
				// Otherwise input is read only for the current, controllable player in the main
				// turn phase while a rubber-pulling state component is enabled; any failed check
				// cancels the pull.
				if (this.Owner == Singleton<BattleManager>.I.CurrentPlayer &&
					Singleton<CoopManager>.I.IsControllablePlayer(Singleton<BattleManager>.I.CurrentPlayerId)
						&& Singleton<BattleManager>.I.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN)
				{
					var components = Owner.ComponentCache.GetComponents<State_Player_RubberPulling>();
					if(components.Any(s => s.enabled))
					{
						this.UpdateInput();
						return;
					}
				}
				this.CancelRubberPulling();
			}
		}
		else
		{
			if(this.Owner == Singleton<BattleManager>.I.CurrentPlayer && 
					Singleton<BattleManager>.I.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN)
			{
				var components = Owner.ComponentCache.GetComponents<State_Player_RubberPulling>();
				if(components.Any(s => s.enabled))
				{
					this.UpdateInput();
					return;
				}
			}
			this.CancelRubberPulling();
			_isPulling = false;
		}
	}

	/// <summary>
	/// 現在のタッチ座標と前回のタッチ座標の位置差分値を取得する
	/// </summary>
	/// <returns></returns>
	private float? GetTouchPointDifference()
	{
		if (Application.isEditor)
		{
			if (Input.GetMouseButton(0))
			{
				if(_prevTouchPos == null)
					return 0;
				
				return (Input.mousePosition - _prevTouchPos.Value).sqrMagnitude;
			}
		}
		else
		{
			if (Input.touchCount >= 1)
			{
				return Input.GetTouch(0).deltaPosition.sqrMagnitude;
			}
		}

		return null;
	}

	/// <summary>
	/// タップした座標をワールド座標系に変換した上で、床との当たり判定を返す
	/// </summary>
	/// <returns></returns>
	private Vector3? GetTouchPositionOnFloor()
	{
		Vector3? touch = null;

		if (Application.isEditor)
		{
			if (Input.GetMouseButton(0))
			{
				touch = Input.mousePosition;
			}
		}
		else
		{
			if (Input.touchCount >= 1)
			{
				Touch t = Input.GetTouch(0);
				touch = t.position;
			}
		}

		// No input, or a ray from the battle camera that misses the Floor layer, gives null, which
		// UpdateInput handles like a release.
		if (touch.HasValue)
		{
			var ray = Singleton<BattleManager>.I.BattleCamera.camera.ScreenPointToRay(touch.Value);
			Vector3? result;
			if (IntersectsWithFloor(ray, out result))
				return result;
		}

		return null;
	}

	private void CancelRubberPulling ()
	{
		// Only a pull or update in progress is cancelled, so calling this every frame sends
		// nothing once the sling has left those states.
		if (Owner.Sling.RubberState == RUBBER_STATE.PULL || Owner.Sling.RubberState == RUBBER_STATE.UPDATE)
			Owner.Operator.ExecuteOperations(new Operation[]{new PlayerRubberStateOperation{RubberState = RUBBER_STATE.CANCEL}});
	}

	private void UpdateInput()
	{
		var touchPosition = GetTouchPositionOnFloor();

		var hasTouch = touchPosition.HasValue;
		if (hasTouch)
		{
			var touchDir = touchPosition.Value - Owner.CacheTrans.position;
			var length = touchDir.magnitude;
			if (_isPulling)
			{
				// Playerの移動を追跡する
				var power = Mathf.Clamp01(length / INPUT_POWER_MAX);

				// Below 0.3 the sling is cancelled, but _isPulling stays set; for example, a touch
				// 0.5 units away gives 0.5 / 2.5 = 0.2, and dragging farther out again resumes
				// with a fresh PULL.
				if (power > 0.3f)
				{
					// Aim is opposite to the drag: the vector runs from the current touch back to
					// where the pull began.
					var invertedDir = _dragStartPos.Value - touchPosition.Value;
					var dir = invertedDir.normalized;


					//入力方向を一定数保存しておいて平均する
					_oldDirections[Time.frameCount % SAVE_OLD_DIRECTIONS_NUM] = _lastDirection;
					_lastDirection = dir;
					_lastPower = power;

					// When the last batch had no UPDATE, as on the first frame or after a cancel,
					// a PULL with the averaged direction goes out before the UPDATE.
					if (!_updatedLastFrame)
						//最初の1回はキャラの操作可能判定を入れる
						Owner.Operator.ExecuteOperations(new Operation[]{new PlayerRubberStateOperation{
						RubberState = RUBBER_STATE.PULL,
						Direction = CalcAverageDirection(),
						Power = power}});

					Owner.Operator.ExecuteOperations(new Operation[]{new PlayerRubberStateOperation{
						RubberState = RUBBER_STATE.UPDATE,
						Direction = dir,
						Power = power}});
				}
				else
				{
					CancelRubberPulling();
				}
			}
			else
			{
				// Playerの移動を検知する
				if (_prevTouchPos == null && length <= Owner.Radius + INPUT_RADIUS_OFFSET)
				{
					_dragStartPos = touchPosition.Value;
					_isPulling    = true;

					_oldDirections = new Vector3[]{Vector3.zero, Vector3.zero, Vector3.zero};
				}
			}
		}
		else
		{
			//touchPositionが無い場合

			if (_isPulling)
			{
				//ゴムをはじいて攻撃。CalcAverageDirection()で終了
				if (Owner.Sling.Power > 0f && _updatedLastFrame)
					Owner.Operator.ExecuteOperations(new Operation[]{new PlayerRubberStateOperation{
					RubberState = RUBBER_STATE.RELEASE,
					Direction = CalcAverageDirection(),
					Power = _lastPower}
				});
				else
					//ゴムをはじかずにキャンセル。操作のロールバック用に必要
					CancelRubberPulling();
				
				// A release fires only if the sling has power and the last batch held an UPDATE;
				// otherwise the pull is cancelled. Either way, the local pull state is reset here.
				_dragStartPos = null;
				_isPulling = false;
			}
		}

		// Stored even when null, which is what lets the next fresh touch start a pull.
		_prevTouchPos = touchPosition;
	}

	private Vector3 CalcAverageDirection()
	{
		// For example, a latest direction of (1,0,0) with (0,0,1) and two zero slots sums to
		// (1,0,1), which is divided by 4 and normalized to about (0.71,0,0.71); zero slots add
		// nothing.
		var dir = _lastDirection;
		for (int i = 0; i < SAVE_OLD_DIRECTIONS_NUM; i++)
		{
			dir += _oldDirections[i];
		}
		dir /= SAVE_OLD_DIRECTIONS_NUM + 1;
		dir.Normalize();
		return dir;
	}

	private bool IntersectsWithFloor(Ray ray, out Vector3? intersecton)
	{
		RaycastHit hitInfo;

		// The mask 1 << layer index limits hits to the Floor layer, with no distance limit.
		if (Physics.Raycast(ray, out hitInfo, Mathf.Infinity, 1 << LayerMask.NameToLayer("Floor")))
		{
			intersecton = hitInfo.point;
			return true;
		}
		
		intersecton = null;
		return false;
	}
}
