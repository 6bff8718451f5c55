/*
 * Plays a scripted skill camera. Play switches to the event camera, and a coroutine chain orbits
 * it around the owner, cuts to a close angle, orbits again, and then switches back to the battle
 * camera. EventParameter is a ScriptableObject asset that holds the start camera type and exposes
 * it read-only.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EventParameter : ScriptableObject
{
	public enum EVENT_START_CAMERA_TYPE
	{
		A,
		B,
		C
	}

	/// <summary>
	/// Set in the inspector, read-only from code.
	/// </summary>
	[SerializeField]
	private EVENT_START_CAMERA_TYPE m_StartCameraType;
	public EVENT_START_CAMERA_TYPE StartCameraType	{ get { return m_StartCameraType; }}
}

public class SkillControll : MonoBehaviour 
{
	private CharacterBase m_Owner;
	private int m_TotalDamage;
	private SkillCamera m_EventCamera;
	[SerializeField] private float m_Timer;

	[SerializeField] private EventParameter m_EventParam;

	public float hoge_x = 0.7f;
	public float hoge_y = 0.6f;
	public float hoge_z = 0.8f;

	void Start () 
	{
		// The camera is fetched in Start, so Play relies on Start having already run.
		m_EventCamera = Singleton<BattleManager>.I.SkillCamera;
	}

	public void Play( CharacterBase owner, int total_damage )
	{
		// The timer is reset before the null check. Without m_EventParam, Play leaves the camera
		// unchanged.
		m_Timer = 0f;
		if(m_EventParam == null ) return;

		m_Owner = owner;
		Singleton<BattleManager> .I.ChangeCamera ( BattleManager.CAMERA.EVENT );

		StartCoroutine ( UpdateEvent() );
	}

	IEnumerator UpdateEvent()
	{
		// Yielding the nested coroutine waits for the whole start sequence, so the switch back to
		// the battle camera comes after it.
		yield return StartCoroutine ( StartEvent( m_EventParam.StartCameraType ) );

		// スタートカメラ終了後にバトルカメラに賭けておく
		Singleton<BattleManager>.I.ChangeCamera ( BattleManager.CAMERA.BATTLE );
	}


	IEnumerator StartEvent( EventParameter.EVENT_START_CAMERA_TYPE type) 
	{
		yield return StartCoroutine( UpdateStartCameraA () );

		yield return null;
	}

	IEnumerator UpdateStartCameraA ()
	{
		// The axes are captured once, so the orbit follows the owner's pose at the start even if
		// the owner then turns.
		Vector3 owner_right = m_Owner.CacheTrans.right;
		Vector3 owner_up = m_Owner.CacheTrans.up;
		Vector3 owner_forward = m_Owner.CacheTrans.forward;

		float camera_timer = 0f;
		bool done = true;
		const float camera_move_speed = 42f;
		// 最初のカメラ動き
		float rotation_y = 0f;
		// Starts the camera 1.7 to the owner's left, 0.4 up and 1.3 forward of a point 1 unit
		// above the owner.
		Vector3 diff_vec = (owner_right * -1.70f + owner_up * 0.40f + owner_forward * 1.30f);
		m_EventCamera.Lookat = m_Owner.CacheTrans.position + new Vector3 ( 0f, 1f, 0f );
		m_EventCamera.CacheTrans.position = m_EventCamera.Lookat + diff_vec;

		while (done) {

			// The loop body always runs at least once. At 42 degrees per second, about 0.9 seconds
			// turns the offset roughly 37.8 degrees about world up.
			camera_timer += Time.deltaTime;
			if (camera_timer >= 0.9f) {
				done = false;
			}

			rotation_y -= (camera_move_speed * Time.deltaTime);
			m_EventCamera.CacheTrans.position = m_EventCamera.Lookat + Quaternion.AngleAxis (rotation_y, Vector3.up) * diff_vec;

			yield return null;
		}


		// 回し蹴りに合わせてカメラを変更する
		m_EventCamera.CacheTrans.position = m_EventCamera.Lookat + ( owner_forward * 1.40f + owner_up *  0.33f + owner_right * 0.40f);

		// The cut angle is held for 0.4 seconds. camera_timer does not advance during the wait.
		yield return new WaitForSeconds (0.4f);


		m_Timer += 0.4f;

		done = true;
		// rotation_y and camera_timer carry on from the first orbit, so the camera goes back to
		// the diff_vec orbit for about 1.1 more seconds, until the timer reaches 2.
		while (done) {
			
			camera_timer += Time.deltaTime;
			if (camera_timer >= 2f) {
				done = false;
			}
			
			rotation_y -= (camera_move_speed * Time.deltaTime);
			m_EventCamera.CacheTrans.position = m_EventCamera.Lookat + Quaternion.AngleAxis (rotation_y, Vector3.up) * diff_vec;

			yield return null;
		}

	}
}
