/*
 * Plays the clips of a car model and a camera rig, both found by object name under this object.
 * Each public coroutine plays one clip and finishes when the helper coroutine finishes. Both
 * Animation components are looked up on first use and then cached. While the camera clip plays,
 * LateUpdate turns the rig 180 degrees about Y after animation has run for the frame. On destroy,
 * the prefab locators gathered in Awake are unloaded.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class GachaDisplayCar : MonoBehaviour
{
	private PrefabLocator[] locators;

	private Animation _carAnimation;
	private Animation _cameraAnimation;

	private void OnDestroy() {
		foreach (var the_locator in locators) {
			the_locator.ForceUnloadPrefab ();
		}
	}

	private void Awake()
	{
		// Only locators that do not load from Resources are kept, so only they are force-unloaded
		// in OnDestroy.
		locators = GetComponentsInChildren<PrefabLocator>(true).Where( x => !(x.loadFromResources) ).ToArray();
	}

	private void LateUpdate()
	{
		if(cameraAnimation != null && cameraAnimation.isPlaying) {
			var _angle = cameraAnimation.transform.localRotation.eulerAngles;
			cameraAnimation.transform.localRotation = Quaternion.Euler(_angle.AddY(180));
		}
	}

	public void OpenWithoutAnimation()
	{
		// Setting normalizedTime to 1 on the "open" state jumps it to its last frame, so the car
		// shows fully open at once.
		carAnimation.Play("open", PlayMode.StopAll);

		foreach (AnimationState state in carAnimation) {
			if(state.name == "open") {
				state.normalizedTime = 1f;
			}
		}
	}

	public IEnumerator Appear()
	{
		yield return StartCoroutine(PlayCarAnimation("appear "));
	}

	public IEnumerator MoveStart()
	{
		yield return StartCoroutine(PlayCarAnimation("move_start"));
	}

	public IEnumerator Open()
	{
		yield return StartCoroutine(PlayCarAnimation("open"));
	}

	public IEnumerator AppearCamera(GameObject cameraObj)
	{
		// The camera is parented under the rig, so it follows the rig's animated motion.
		cameraObj.transform.parent = cameraAnimation.transform;
		cameraObj.transform.ClearLocal();

		yield return StartCoroutine(PlayCameraAnimation("Take 001"));
	}

	private IEnumerator PlayCarAnimation(string animName)
	{
		yield return StartCoroutine(UIAnimationHelper.PlayAnimationCoroutine(carAnimation, animName));
	}

	private IEnumerator PlayCameraAnimation(string animName)
	{
		// The first callback detaches the rig to the scene root and the second puts it back under
		// this object.
		yield return StartCoroutine(UIAnimationHelper.PlayAnimationCoroutine(cameraAnimation, animName,
			(anim) => {
				cameraAnimation.transform.parent = null;
				cameraAnimation.transform.ClearLocal();
			},
			(anim) => {
				cameraAnimation.transform.parent = transform;
			}));
	}

	private Animation GetAnimation(string objName)
	{
		var _anim = transform.FindRecursively<Animation>(objName);
		// A missing object is only logged and null is returned; because the cache stays null, the
		// next property access searches again.
		if (_anim == null) {
			Debug.LogError("[GachaDisplayCar] Can't find " + objName);
		}
		return _anim;
	}

	private Animation carAnimation
	{
		get
		{
			if (_carAnimation != null) {
				return _carAnimation;
			}
			_carAnimation = GetAnimation("gacha_car00(Clone)");
			return _carAnimation;
		}
	}

	private Animation cameraAnimation
	{
		get
		{
			if (_cameraAnimation != null) {
				return _cameraAnimation;
			}
			_cameraAnimation = GetAnimation("UI_car_camera(Clone)");
			return _cameraAnimation;
		}
	}
}
