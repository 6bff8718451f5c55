/*
 * Turns battle drag input into orbit moves of the sibling NewBattleCamera. While enabled, it takes
 * both drag events and ignores END states. Drags are dropped when InputLocker is locked, on a
 * non-user turn, or while any live non-reserve player's enabled input is pulling. Mostly vertical
 * drags lose their horizontal part, then yaw and clamped pitch change and a vertical shift is
 * derived.
 */
using System.Linq;
using UnityEngine;

public class InputCameraController : MonoBehaviour
{
	Locker _inputLocker = new Locker();
	public Locker InputLocker
	{
		get { return _inputLocker; }
	}


	NewBattleCamera _targetCamera;

	void Awake()
	{
		this._targetCamera = this.GetComponent<NewBattleCamera>();
	}


	void OnEnable()
	{
		Singleton<InputManager>.I.HorizenDrag += this.OnDrag;
		Singleton<InputManager>.I.VerticalDrag += this.OnDrag;
	}


	void OnDisable()
	{
		Singleton<InputManager>.I.HorizenDrag -= this.OnDrag;
		Singleton<InputManager>.I.VerticalDrag -= this.OnDrag;
	}


	// The battle's input raises a drag as horizontal or vertical; the camera takes both while they move.
	void OnDrag(InputManager.DRAG_STATE state, DragInfo info)
	{
		if (state != InputManager.DRAG_STATE.END)
			this.OnDragging(info);
	}


	void OnDragging(DragInfo info)
	{
		if (this._inputLocker.IsLocked)
		{
			return;
		}
		if (!Singleton<BattleManager>.I.IsUserTurn)
		{
			return;
		}

		// プレイヤーがドラグしている場合は、カメラ操作を取らない
		var players = StageObjectUtils.Alive(StageObjectManager.I.NonReservePlayers);
		var comps = players.Select(c => c.ComponentCache.GetComponent<Logic_Player_Input>(false)).Where(input => input);
		if (comps.Any(input => input.enabled && input.IsPulling))
			return;

		// A drag counts as vertical when |dy/dx| exceeds 1.3; for example, (2, 3) gives 1.5 and
		// its x is dropped.
		if (info.delta.x != 0 && Mathf.Abs(info.delta.y / info.delta.x) > 1.3f)
		{
			info.delta.x = 0f;
		}

		this._targetCamera.Yaw += 15f * info.delta.x * Time.deltaTime;
		this._targetCamera.Pitch += 2.5f * -info.delta.y * Time.deltaTime;
		this._targetCamera.Pitch = Mathf.Clamp(this._targetCamera.Pitch, this._targetCamera.MinPitch, this._targetCamera.MaxPitch);

		// pitch01 is 0 at MinPitch and 1 at MaxPitch. The aspect term is 0 at 1:1 and caps at 1
		// from 2:1, so at max pitch on 16:9 the shift is -0.3 times 0.78, about -0.23.
		var pitch01 = Mathf.Clamp01((this._targetCamera.Pitch - this._targetCamera.MinPitch) / (this._targetCamera.MaxPitch - this._targetCamera.MinPitch));
		var aspect = Mathf.Clamp01(this._targetCamera.CachedCamera.aspect - 1f);
		this._targetCamera.VerticalShift = -0.3f * pitch01 * aspect;

		this._targetCamera.UpdateTransform();
	}
}
