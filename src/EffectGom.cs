/*
 * Stretches a pull joint away from its rest point and springs it back, and grows or shrinks a pole
 * model. SetPower sets the target position, and Update copies that target to the joint until
 * Release, thinning the joint's scale as it stretches. Release waits briefly, tweens the joint
 * back with iTween, calls onEnd, and then runs Reset once the tween ends. OnAppear and OnRemove
 * scale the pole and fade the models' tint in opposite directions, each guarded by isPoleAppeared.
 */
using UnityEngine;
using System.Collections;

public class EffectGom : MonoBehaviour {

	private int count;

	public bool isPoleAppeared;

	private bool isRelease = false;

	[SerializeField] private Vector3 m_TargetPos; 

	private Vector3 m_OriginalOffset;

	[SerializeField]
	private Transform  m_PullBase;

	[SerializeField]
	private Transform  m_PullJoint;

	[SerializeField]
	private GameObject _poleRoot;

	private float sign = 1f;

  [SerializeField]
  private float PullJointThickness = 0.5f;

  private float m_MaxLength = 3f;

	[SerializeField] private GameObject[] _gomModels = new GameObject[2];

	void Awake() {
		isRelease = false;
    // Both start at the authored joint position; m_OriginalOffset is the rest point that all
    // stretching is measured from.
    m_TargetPos = m_PullJoint.localPosition;
		m_OriginalOffset = m_PullJoint.localPosition;
	}

	public void Reset() {
		isRelease = false;
		m_TargetPos = m_OriginalOffset;
		m_PullJoint.localPosition = m_OriginalOffset;
    m_PullJoint.localScale = Vector3.one;
	}

	public void Release(System.Action onEnd) {
		isRelease = true;
    // When the object is inactive, no animation starts, onEnd is not called, and isRelease stays
    // true until Reset.
    if (gameObject.activeInHierarchy) {
      StartCoroutine(ReleaseAnimation(onEnd));
    }
	}

	public void SetPower(float power) {
		// For example, power 0.5 gives 0.5*3=1.5 forward and 0.0025 sideways. The sign flips after
		// every second call, so successive sideways shifts run +,+,-,-,+,+.
		m_TargetPos = m_OriginalOffset + Vector3.forward * power * m_MaxLength + Vector3.right * sign * power * power * 0.01f;
		count++;
		if (count % 2 == 0) {
			sign *= -1f;
		}
	}

	void Update() {
		if (!isRelease) {
			m_PullJoint.localPosition = m_TargetPos;
		}
		UpdateJointScale();
	}
  private void UpdateJointScale() {
    Vector3 tensile  = m_PullJoint.localPosition - m_OriginalOffset;

    if( Vector3.SqrMagnitude( tensile ) > 0 ) {
      // Scale falls with the square of the stretch. With max length 3 and thickness 0.5, a stretch
      // of 2 gives 3/4*0.5=0.375. Below a stretch of about 1.22 the result is 1 or more, and the
      // scale keeps its last value.
      float length  = m_MaxLength / Vector3.SqrMagnitude( tensile );
      length  *= PullJointThickness;

      // １を超えてしまうと特に影響はしないと思われる
      if( length < 1f ) {
        m_PullJoint.localScale = new Vector3( length, length, 1f );
      }
    }
  }

	private IEnumerator ReleaseAnimation(System.Action onEnd) {
		// Timeline: a 0.15 s pause, then a 0.5 s tween; onEnd runs 0.05 s into it and Reset runs
		// 0.45 s later.
		yield return new WaitForSeconds(0.15f);

    // Only local x and z are tweened, so the joint's y is left as it was.
    iTween.MoveTo(m_PullJoint.gameObject, iTween.Hash("x", m_OriginalOffset.x, "z", m_OriginalOffset.z, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutElastic));
		yield return new WaitForSeconds(0.05f);
		if (onEnd != null) {
			onEnd();
		}
		// Reset waits for the tween's end, so it does not snap the joint mid-spring.
		yield return new WaitForSeconds(0.45f);

		// The null argument means OnReleased only runs Reset here, since the caller's onEnd has
		// already been called.
		OnReleased(null);
	}

	private void OnReleased(System.Action onEnd) {
    if (onEnd != null) {
      onEnd();
		}
		Reset();
	}

	// 棒の登場
	public void OnAppear() {
		// The flag turns repeated calls into no-ops. It flips immediately, before the 0.5 s tween
		// finishes.
		if (isPoleAppeared) {
			return;
		}

		isPoleAppeared = true;
		_poleRoot.transform.localScale = Vector3.zero;
		// Any tween still running on this object is finished first, so an interrupted removal
		// jumps to its end before the appear starts.
		iTween.Complete(gameObject);
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 0.5f, "onupdate", "OnUpdateAppear"));
	}
	private void OnUpdateAppear(float rate) {
		_poleRoot.transform.localScale = new Vector3(1.0f, Mathf.Lerp(0.0f, 1.0f, rate), 1.0f);
		foreach (var model in _gomModels) {
			// The tint runs from black to mid grey as rate goes from 0 to 1. Accessing
			// renderer.material gives each model its own material instance.
			model.renderer.material.SetColor("_TintColor", Color.Lerp(new Color(0.0f, 0.0f, 0.0f, 1.0f), new Color(0.5f, 0.5f, 0.5f, 1.0f), rate));
		}
	}

	// 棒の消失
	public void OnRemove() {
		if (!isPoleAppeared) {
			return;
		}

		isPoleAppeared = false;
		iTween.Complete(gameObject);
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 0.5f, "onupdate", "OnUpdateRemove"));
	}
	private void OnUpdateRemove(float rate) {
		_poleRoot.transform.localScale = new Vector3(1.0f, Mathf.Lerp(1.0f, 0.0f, rate), 1.0f);
		foreach (var model in _gomModels) {
			model.renderer.material.SetColor("_TintColor", Color.Lerp(new Color(0.5f, 0.5f, 0.5f, 1.0f), new Color(0.0f, 0.0f, 0.0f, 1.0f), rate));
		}
	}
}
