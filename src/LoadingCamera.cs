/*
 * Flies the loading camera along stage-defined iTween paths while it faces a target object moving
 * along the matching look path. On first use, OnStart seeds the random generator and picks a
 * random path index. Each OnStart switches to the LOADING camera, places camera and target at
 * their paths' first nodes, and tweens both for moveSpeed seconds. When the move ends, OnComplete
 * advances the index and calls OnStart again, so the flight loops until OnStop halts it and
 * destroys the look target.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class LoadingCamera : MonoBehaviour
{
	[SerializeField]
	bool debugMode = false;
	int pathCount = 0;
	[SerializeField]
	float rotateDamping = 6f;
	[SerializeField]
	float moveSpeed = 10f;

	Camera loadingCamera;
	GameObject lookTarget;
	List<iTweenPath> movePaths = new List<iTweenPath>();
	List<iTweenPath> lookPaths = new List<iTweenPath>();
	Action OnCompleteEffect;

	void Initialize()
	{
		UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks;
		movePaths.Clear();
		// Move and look paths are read with the same index, so the stage needs at least as many
		// look paths as move paths.
		movePaths = Singleton<Stage>.I.mapParam.cameraMovePaths;
		lookPaths = Singleton<Stage>.I.mapParam.cameraLookPaths;
		pathCount = UnityEngine.Random.Range(0, movePaths.Count);
		loadingCamera = this.camera;
	}

	void ChangeCamera(bool crossFade)
	{
		// Coming from BLACK, the cross-fade uses 0.5 and 1.0, and the tips and help are hidden one
		// second later. A camera already on LOADING is left alone, which is the case on each
		// looped call.
		if (Singleton<BattleManager>.I.CurrentCamera == BattleManager.CAMERA.BLACK)
		{
			Singleton<BattleManager>.I.DoCrossFadeCamera(BattleManager.CAMERA.BLACK, BattleManager.CAMERA.LOADING, 0.5f, 1.0f);
			Invoke("OnStartBlackCameraFadeIn", 1.0f);
		}
		else if (Singleton<BattleManager>.I.CurrentCamera != BattleManager.CAMERA.LOADING)
		{
			if (crossFade)
			{
				Singleton<BattleManager>.I.DoCrossFadeCamera(Singleton<BattleManager>.I.CurrentCamera, BattleManager.CAMERA.LOADING, 0.25f);
			}
			else
			{
				Singleton<BattleManager>.I.ChangeCamera(BattleManager.CAMERA.LOADING);
			}
		}
	}

	void OnStartBlackCameraFadeIn()
	{
		Singleton<GUIManager>.I.DispLoadingTips(false);
		Singleton<GUIManager>.I.DispBattleHelp(false);
	}


	#region Public

	public void OnStart(bool crossFade = false)
	{
		Singleton<GUIManager>.I.DispConnecting(true, false, LayerMaskDef.Default);
		if (lookTarget == null)
		{
			lookTarget = new GameObject("LoadingCamera_LookTarget");
		}
		if (loadingCamera == null)
		{
			Initialize();
		}
		if (movePaths.Count != 0)
		{
			ChangeCamera(crossFade);
			iTweenPath movePath = movePaths[pathCount];
			iTweenPath lookPath = lookPaths[pathCount];
			loadingCamera.transform.position = movePath.nodes[0];
			lookTarget.transform.position = lookPath.nodes[0];
			Quaternion lookRotation = Quaternion.LookRotation(lookTarget.transform.position - loadingCamera.transform.position);
			loadingCamera.transform.rotation = lookRotation;
			iTween.MoveTo(loadingCamera.gameObject, iTween.Hash(
				"path", movePath.nodes.ToArray(),
				"time", moveSpeed,
				"easetype", iTween.EaseType.linear,
				"oncomplete", "OnComplete",
				"onupdate", "OnUpdateRotation"
			));
			iTween.MoveTo(lookTarget, iTween.Hash(
				"path", lookPath.nodes.ToArray(),
				"time", moveSpeed,
				"easetype", iTween.EaseType.linear
			));
		}
	}

	public void OnStop(Action onComplete = null)
	{
		Singleton<GUIManager>.I.DispConnecting(false, false, LayerMaskDef.Default);
		iTween.Stop(loadingCamera.gameObject);
		Destroy(lookTarget);
		if (onComplete != null)
		{
			onComplete();
		}
	}

	#endregion

	#region Private

	void OnComplete()
	{
		// With three paths, the index cycles 0, 1, 2, 0.
		if (++pathCount >= movePaths.Count)
		{
			pathCount = 0;
		}
		iTween.Stop(lookTarget);
		OnStart();
	}

	void OnUpdateRotation()
	{
		Quaternion lookRotation = Quaternion.LookRotation(lookTarget.transform.position - loadingCamera.transform.position);
		// Each update slerps from the current rotation toward the target by deltaTime times
		// rotateDamping, so the camera turns gradually instead of snapping.
		loadingCamera.transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * rotateDamping);
	}

	#endregion

}
