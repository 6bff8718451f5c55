/*
 * Drives the effect camera for two battle sequences: a phase-change fly-through along iTween paths
 * and a victory orbit around a target. Both first switch BattleManager to the EFFECT camera. The
 * fly-through ends in OnCameraMoveCompleted, which runs the pending OnComplete once and
 * cross-fades back to the BATTLE camera; ForceMoveComplete can jump to that point early. The
 * victory orbit subscribes to orientation changes to adjust field of view and projection
 * obliqueness. OnDisable stops tweens on this object, restores the projection and the original
 * field of view, and unsubscribes.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectCamera : MonoBehaviour
{
	/// <summary>
	/// Final orbit radius for the victory move; the camera starts at twice this distance and eases
	/// inward.
	/// </summary>
	[SerializeField] float 					distance 			= 10.0f;
	[SerializeField] float 					anchorHeight 		= 1.0f;
	/// <summary>
	/// Passed to iTween as the speed of the 360-degree orbit rotation.
	/// </summary>
	[SerializeField] float 					speed 				= 30;
	[SerializeField] float 					zoomSpeed 			= 1.0f;
	/// <summary>
	/// Slerp factor per second. At 60 fps with 6.0, each frame turns about 0.1 of the way toward
	/// the look rotation.
	/// </summary>
	[SerializeField] float 					rotateDamping 		= 6.0f;
	[SerializeField] float 					moveDuration 		= 2.0f;
	/// <summary>
	/// Only index 0 of paths and targetPaths is used: paths moves the camera, targetPaths moves
	/// cameraTarget. Each needs at least one entry.
	/// </summary>
	[SerializeField] List<iTweenPath> 		paths;
	[SerializeField] List<iTweenPath> 		targetPaths;
	/// <summary>
	/// Created in Initialize when unset. Its tween carries the fly-through's oncomplete handler,
	/// while the camera itself turns toward the world origin.
	/// </summary>
	private Transform 	 					cameraTarget;
		
	GameObject 								orbitAnchor = null;
	private float							originFoV;
	
	private Camera 	 						effectCamera;
	
	//カメラムーブ終了時のコールバック
	public System.Action 					OnComplete;
	
	void Awake()
	{		
		Initialize();	
	}

	void Initialize()
	{
		// The component's camera shortcut, so effectCamera is the Camera on this same game object.
		effectCamera = camera;
		originFoV = effectCamera.fieldOfView;
		
		if( cameraTarget == null )
		{
			cameraTarget = new GameObject("target").transform;	
		}
	}

	void ChangeCamera(bool crossFade)
	{
		// Switches only when EFFECT is not already current, so repeated calls do not cross-fade
		// EFFECT into itself.
		if (Singleton<BattleManager> .I. CurrentCamera != BattleManager.CAMERA.EFFECT)
		{
			if (crossFade)
			{
				Singleton<BattleManager> .I.DoCrossFadeCamera(
					Singleton<BattleManager>.I.CurrentCamera,
					BattleManager.CAMERA.EFFECT,
					0.25f);
			}
			else
			{
				Singleton<BattleManager> .I .ChangeCamera (BattleManager.CAMERA.EFFECT);
			}			
		}
	}

	//フェーズ変更時の演出
	public void StartPhaseMove(bool crossFade = false, System.Action onComplete = null, float delay = 0.0f)
	{
		effectCamera.fieldOfView = 80;

		if (onComplete != null)
		{
			// A null argument keeps any earlier callback that has not yet run.
			OnComplete = onComplete;
		}
				
		// An iTween component on the camera means a move is still running. In that case only the
		// field of view and callback change, and the path is not restarted.
		if( !effectCamera.gameObject.GetComponent<iTween>() )
		{
			ChangeCamera(crossFade);
			
			iTweenPath p = paths[0];
			iTweenPath t = targetPaths[0];
			
			effectCamera.transform.position = p.nodes[0];
			cameraTarget.position 			= t.nodes[0];
			// Starts facing the world origin, the same point UpdatePhaseMoveRotation keeps turning
			// toward.
			Quaternion rotate	 			= Quaternion.LookRotation(Vector3.zero - effectCamera.transform.position);
			effectCamera.transform.rotation = rotate;
			
			// Both tweens share time and delay, so the target's completion marks the end of the
			// camera's move too.
			iTween.MoveTo(cameraTarget.gameObject, iTween.Hash (
				"path", 	t.nodes.ToArray(),
				"time", 	moveDuration,
				"delay", 	delay,
				"oncomplete", 	(System.Action)OnCameraMoveCompleted,
				"easetype", iTween.EaseType.easeInOutCubic));
			
			// The onupdate name is invoked on the tweened object, which is this component's
			// object.
			iTween.MoveTo(effectCamera.gameObject, iTween.Hash (
				"path", 	p.nodes.ToArray(),
				"time", 	moveDuration,
				"delay", 	delay,
				"easetype", iTween.EaseType.easeInOutCubic,
				"onupdate", "UpdatePhaseMoveRotation"));
		}	
	}
	
	//フェーズ変更演出の強制解除
	public void ForceMoveComplete()
	{				
		// No pending callback means no fly-through is waiting to finish, so there is nothing to
		// cut short.
		if ( OnComplete == null ) { return ; }
		// Ignored while BattleManager is fading, so a cross-fade is not interrupted.
		if (Singleton<BattleManager> .I.IsFade ()) { return;}
		
		iTween.Stop(cameraTarget.gameObject);	// カメラターゲットのムーブを中断
		iTween.Stop(effectCamera.gameObject);   // カメラのムーブを中断
		
		OnCameraMoveCompleted();
	}
	
	void OnCameraMoveCompleted()
	{			
		if (OnComplete != null)
		{
			// Cleared before invoking, so the callback runs once and may start a new move that
			// sets a fresh OnComplete.
			System.Action callback = OnComplete;
			OnComplete = null;
			callback ();
		}
		
		// Cross-fades back to BATTLE even when there was no callback.
		Singleton<BattleManager> .I .DoCrossFadeCamera (
			BattleManager.CAMERA.EFFECT, 
			BattleManager.CAMERA.BATTLE,
			0.25f);
	}

	//カメラムーブ中のカメラの角度調整
	void UpdatePhaseMoveRotation()
	{	
		Vector3 direction 		= Vector3.zero - effectCamera.transform.position;
		Quaternion rotation 	= Quaternion.LookRotation(direction);
		// Slerps from this object's current rotation, which is the camera's own, toward facing the
		// world origin.
		effectCamera.transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotateDamping);
	}
	
	//勝利演出
	public void StartResultMove( Transform target, bool crossFade = false, float delay = 0.0f )
	{
		// The camera is unparented first, because destroying the old anchor would otherwise
		// destroy the camera with it.
		if(orbitAnchor != null)
		{
			effectCamera.transform.parent = null;
			Destroy(orbitAnchor);
		}
				
		effectCamera.fieldOfView = 70;
		Singleton<OrientationManager> .I .OnChangedOrientation += ChangeEffectCameraOblique;

		// Resets Win so that setting it true in the orbit update starts the pose afresh.
		target.GetComponentInChildren<Animator>().SetBool( Animator.StringToHash("Win"), false );
		
		ChangeCamera(crossFade);
		
		orbitAnchor = new GameObject("OrbitAnchor");
		orbitAnchor.transform.position = target.position + Vector3.up * anchorHeight;
		// Orbit starts at a yaw of -50 degrees around the anchor, which sits anchorHeight above
		// the target.
		orbitAnchor.transform.rotation = Quaternion.Euler(new Vector3(0,-50,0));

		effectCamera.transform.parent = orbitAnchor.transform;
		// Starts at twice the radius. With distance 10, the camera begins 20 units out and the
		// update lerps it toward 10.
		effectCamera.transform.localPosition = Vector3.forward * distance * 2;
		
		Quaternion rotate = Quaternion.LookRotation(orbitAnchor.transform.position - effectCamera.transform.position);
		effectCamera.transform.rotation = rotate;		
				
		
		bool playWinAnim = false;
		iTween.RotateAdd(orbitAnchor, iTween.Hash (
			"y",		360,
			"delay", 	delay,
			"looptype", iTween.LoopType.loop,
			"speed", 	speed,
			"easetype",	iTween.EaseType.linear,
			"onupdate", (System.Action)(()=>{
				// eulerAngles.y lies in [0, 360), so the -50 start reads as 310. Win is therefore
				// set on the first update whose yaw is not exactly 0, and only once per call.
				if (!playWinAnim)
				{
					//勝利ポーズをさせる
					if (orbitAnchor.transform.rotation.eulerAngles.y > 0)
					{
						target.GetComponentInChildren<Animator>().SetBool(Animator.StringToHash("Win"), true);
						playWinAnim = true;
					}
				}
			
				// Lerp fraction is deltaTime / zoomSpeed. With zoomSpeed 1 at 60 fps, each frame
				// closes about 1/60 of the remaining gap.
				effectCamera.transform.localPosition = Vector3.Lerp(effectCamera.transform.localPosition, Vector3.forward * distance, Time.deltaTime / zoomSpeed);
				var rotation = Quaternion.LookRotation(orbitAnchor.transform.position - effectCamera.transform.position);
				effectCamera.transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotateDamping);				
			})
		));
	}

	//カメラを回転させたときの調整処理
	void ChangeEffectCameraOblique(OrientationManager.Orientation o)
	{			
		if (o == OrientationManager.Orientation.Landscape)
		{
			effectCamera.fieldOfView = 70;
			SetCameraObliqueness(0f, -0.69f);
		}
		else
		{			
			// Portrait widens the vertical field of view by the inverse aspect. For 1080x1920, 70
			// / 0.5625 ≈ 124.4 degrees.
			effectCamera.fieldOfView = 70 / (Screen.width / (float)Screen.height);
			SetCameraObliqueness(0.45f, 0f);
		}
	}

	private void SetCameraObliqueness(float horizObl, float vertObl)
	{
		// Resetting first makes the oblique offsets apply to a fresh projection instead of
		// stacking on an earlier one.
		effectCamera.ResetProjectionMatrix ();
		effectCamera.ResetWorldToCameraMatrix ();
		effectCamera.ResetAspect ();
		Matrix4x4 mtx = effectCamera.projectionMatrix;
		// Entries [0,2] and [1,2] shift the projection centre horizontally and vertically, moving
		// the view without rotating the camera.
		mtx [0, 2] = horizObl;
		mtx [1, 2] = vertObl;
		effectCamera.projectionMatrix = mtx;
	}
	
	void OnDisable()
	{
		// Stops tweens on this object only; cameraTarget and orbitAnchor are separate objects.
		iTween.Stop(gameObject);
		effectCamera.ResetProjectionMatrix();
		effectCamera.fieldOfView = originFoV;
		
		// Tests the instance before unsubscribing, since it may be gone when this component is
		// disabled during teardown.
		if (Singleton<OrientationManager>.I)
		{
			Singleton<OrientationManager>.I.OnChangedOrientation -= ChangeEffectCameraOblique;
		}
	}
}
