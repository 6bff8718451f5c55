/*
 * Shows a bobbing arrow above a character. Initialize attaches it to the character's HP ring at a
 * height scaled from the collider radius. While playing, each frame moves it down along an
 * animation curve and turns it about the vertical axis toward the battle camera. Play and Stop
 * show and hide it by scaling.
 */
using UnityEngine;

[RequireComponent(typeof(exSprite))]
public class LibraArrow : MonoBehaviour {

	public bool IsPlaying { get; private set; }

	[SerializeField]
	private AnimationCurve curve;

	[SerializeField]
	private float speed = 1.0f;
	[SerializeField]
	private float distance = 0.5f;

	private Vector3 offsetVector;
	
	public void Initialize(CharacterBase target){

		var radius = target.GetComponent<SphereCollider>().radius;

		// For example, a sphere radius of 0.4 places the arrow 1.0 unit above the ring.
		var height = radius*2.5f;
		
		transform.parent = target.UI.HpRing.transform;

		transform.localPosition = Vector3.zero + Vector3.up * height;
		
		offsetVector = transform.localPosition;
	}

	void Update () {
		if( IsPlaying ){
			// The curve is sampled at the fractional part of time * speed, so one cycle lasts 1 /
			// speed seconds. The arrow drops by up to distance times the curve value below its
			// rest point.
			var value = this.curve.Evaluate( ( Time.time * speed ) % 1 );
			transform.localPosition = offsetVector + Vector3.down * value * distance;

			// Only the yaw of the look rotation is kept, so the arrow stays upright while turning
			// to face the camera.
			var rot = Quaternion.LookRotation((BattleManager.I.BattleCamera.transform.position - transform.position));
			transform.eulerAngles = new Vector3(0,rot.eulerAngles.y,0);
		}
	}

	public void Play(){
		transform.localScale = Vector3.one;
		this.IsPlaying = true;
	}
	public void Stop(){
		// A zero scale hides the arrow without deactivating the object.
		transform.localScale = Vector3.zero;
		this.IsPlaying = false;
	}
}
