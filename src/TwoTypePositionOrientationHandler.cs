/*
 * Positions this object for each orientation from one of two stored position sets, Main or Second,
 * chosen by currentType. The landscapePosition and portraitPosition properties read and write
 * whichever set is current. OnChangedOrientation places the object relative to m_Root, either
 * through m_Root.TransformPoint with a stored z or through OrientationManager.CalcPosition keeping
 * the current z. Awake records the current set's positions so that ResetToInitialPosition can
 * restore them.
 */
using System;
using UnityEngine;

public class TwoTypePositionOrientationHandler : OrientationHandler {
	public enum Type {
		Main,
		Second,
	}
	/// <summary>
	/// Changing this switches which stored positions every accessor reads and writes. It does not
	/// move the object until the next orientation change.
	/// </summary>
	public Type currentType;

	public Vector2 landscapePosition {
		get {
			if (currentType == Type.Main) {
				return m_MainLandscapePosition;
			}
			return m_SecondLandscapePosition;
		}
		set {
			if (currentType == Type.Main) {
				m_MainLandscapePosition = value;
			} else {
				m_SecondLandscapePosition = value;
			}
		}
	}

	public Vector2 portraitPosition {
		get {
			if (currentType == Type.Main) {
				return m_MainPortraitPosition;
			}
			return m_SecondPortraitPosition;
		}
		set {
			if (currentType == Type.Main) {
				m_MainPortraitPosition = value;
			} else {
				m_SecondPortraitPosition = value;
			}
		}
	}

	public Transform Root {
		get {
			return m_Root;
		}
		set {
			m_Root = value;
		}
	}

	public OrientationHandler ParentHandler {
		get {
			return parentHandler;
		}
		set {
			parentHandler = value;
		}
	}

	public float LandscapeZ {
		get {
			return m_LandscapeZ;
		}
		set {
			m_LandscapeZ = value;
		}
	}

	public float PortraitZ {
		get {
			return m_PortraitZ;
		}
		set {
			m_PortraitZ = value;
		}
	}


	[SerializeField]
	Transform m_Root = null;

	[SerializeField]
	bool worldPosition = false;

	[SerializeField]
	Vector2 m_MainLandscapePosition = Vector2.zero;

	[SerializeField]
	Vector2 m_SecondLandscapePosition = Vector2.zero;

	[SerializeField]
	Vector2 m_MainPortraitPosition = Vector2.zero;

	[SerializeField]
	Vector2 m_SecondPortraitPosition = Vector2.zero;

	[SerializeField]
	float m_LandscapeZ = 0.0f;

	[SerializeField]
	float m_PortraitZ = 0.0f;

	/// <summary>
	/// Captured in Awake from the type current at that moment. A later reset writes them into
	/// whichever type is current then.
	/// </summary>
	Vector2 m_InitLandscapePosition = Vector2.zero;
	Vector2 m_InitPortraitPosition = Vector2.zero;

	protected override void OnChangedOrientation (OrientationManager.Orientation o) {
		Transform thisTransform = transform;
		if (worldPosition) {
			if (o == OrientationManager.Orientation.LANDSCAPE) {
				// In world mode, x and y come from the current set and z from the orientation's
				// stored value, all mapped out of m_Root's local space.
				thisTransform.position = CalcPosition(new Vector3(landscapePosition.x, landscapePosition.y, m_LandscapeZ));
			} else {
				thisTransform.position = CalcPosition(new Vector3(portraitPosition.x, portraitPosition.y, m_PortraitZ));
			}
		} else {

			if (o == OrientationManager.Orientation.LANDSCAPE) {
				// In this mode, the object keeps its current world z.
				thisTransform.position = OrientationManager.CalcPosition(m_Root, landscapePosition, thisTransform.position.z);
			} else {
				thisTransform.position = OrientationManager.CalcPosition(m_Root, portraitPosition, thisTransform.position.z);
			}
		}


	}

	public void Awake() {
		m_InitLandscapePosition = landscapePosition;
		m_InitPortraitPosition = portraitPosition;
	}

	public void ResetToInitialPosition() {
		landscapePosition = m_InitLandscapePosition;
		portraitPosition = m_InitPortraitPosition;
	}

	/// <summary>
	/// The arguments come portrait first, then landscape, the reverse of the assignment order.
	/// </summary>
	public void SetPosition(Vector2 portrait, Vector2 landscape) {
		landscapePosition = landscape;
		portraitPosition = portrait;
	}

	Vector3 CalcPosition(Vector3 pos) {
		// Without a root, world mode puts the object at the world origin.
		if (m_Root == null) {
			return Vector3.zero;
		}
		return m_Root.TransformPoint(pos);
	}

	public Vector2 GetLandscapePosition() {
		return landscapePosition;
	}

	public Vector2 GetPortraitPosition() {
		return portraitPosition;
	}


}
