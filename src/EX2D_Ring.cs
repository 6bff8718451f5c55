/*
 * Spreads child transforms evenly around a ring and turns the ring to the selected item's angle.
 * SetRotatePosition must run after items are added before Drag has any effect. Drag spins the ring
 * freely and pauses easing; Release then moves the selection one step if the spin passed
 * changeIndexThresholdDegree, and LateUpdate eases toward the selected angle. Index changes go to
 * ChangedCallback.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class EX2D_Ring : EX2D_Button
{
	public RingItemChanged ChangedCallback;
	public float changeIndexThresholdDegree = 30;

	private bool 	m_PositionInitialized;
	private bool 	m_IsTapped;

	private List<Transform> m_transforms = new List<Transform>();

	public bool IsBillboard;
	public Vector3 Axis;
	public Vector3 Radius;
	public Vector3 DeltaRotation;
	public Vector3 LookAngle;

	private Transform m_CacheTrans;

	[SerializeField]
	public int m_SelectedIndex=0;
	public List<Transform> Transforms { get { return m_transforms; } set { m_transforms = value; } }

	private bool m_UpdateChildRotation = true;
	public bool UpdateChildRotation
	{
		set{
			m_UpdateChildRotation = value;
		}
	}
	void Awake()
	{
		m_CacheTrans = transform;
	}
	
	/// <summary>
	/// Clears only the tracking list; the children stay parented here. The rotation equals
	/// CalculateRotationForIndex(0).
	/// </summary>
	public void Reset()
	{
		m_transforms.Clear();
		m_SelectedIndex = 0;
		transform.localRotation = Quaternion.Euler(DeltaRotation);
	}

	public void Add(Transform trans)
	{
		m_transforms.Add(trans);
		trans.parent = transform;
		trans.localPosition = Radius;
	}

	public int GetSelectedIndex(){
		return m_SelectedIndex;
	}
	public void SetSelectedIndex(int index)
	{
		if (index >= m_transforms.Count || index < 0)
		{
			Debug.LogError("Specified index is out of bound / index :"+ index + " bound:" + m_transforms.Count);
			return;	
		}
		m_SelectedIndex 		= index;
		if(ChangedCallback != null)
		{
			ChangedCallback(m_SelectedIndex);
		}
	}

	public GameObject GetSelectedObject()
	{
		int index = GetSelectedIndex();
		
		if(Transforms == null || Transforms.Count <= index)
		{
			return null;
		}
		return Transforms[index].gameObject;
	}

	public void SetRotatePosition()
	{
		for (int i=0 ; i<m_transforms.Count ; ++i)
		{
			// The step uses integer division: 3 items give 0, -120 and -240 degrees; 7 items give
			// steps of 51.
			m_transforms[i].RotateAround(transform.position, this.Axis, (360/m_transforms.Count) * i * -1);
		}
		m_PositionInitialized = true;
	}

	public void Drag(float magnitude)
	{
		if (!m_PositionInitialized)
			return;

		// Moves under 2 units are ignored. Magnitude 10 turns the ring -2 degrees about Axis and
		// marks a drag.
		if (Mathf.Abs(magnitude)<2)
			return;
		transform.Rotate(this.Axis * magnitude * -0.2f) ;
		m_IsTapped = true;
	}

	public void Release()
	{
		if (!m_IsTapped)
			return;

		Quaternion rot = transform.localRotation;
		
		Vector3 eulerAngle = rot.eulerAngles;
		// Only the y angle is compared. With target 0 and current 320 the difference wraps to -40,
		// and with threshold 30 Prev runs.
		float deltaRot = eulerAngle.y - CalculateRotationForIndex(m_SelectedIndex).eulerAngles.y;
		if (deltaRot >= 180)
		{
			deltaRot -= 360;
		}
		else if (deltaRot < -180)
		{
			deltaRot += 360;
		}
		if (deltaRot < -1*changeIndexThresholdDegree)
		{
			Prev();
		}
		else if(deltaRot > changeIndexThresholdDegree)
		{
			Next();
		}
		m_IsTapped = false;
	}

	public bool IsTapped()
	{
		return m_IsTapped;
	}
	
	public void LateUpdate()
	{
		// Needed because CalculateRotationForIndex divides by the item count.
		if (m_transforms.Count > 0)
		{
			if (!m_IsTapped)
			{
				// Covers deltaTime*10 of the remaining turn each frame, about a sixth at 60 fps.
				m_CacheTrans.localRotation = 
					Quaternion.Slerp(m_CacheTrans.localRotation,CalculateRotationForIndex(m_SelectedIndex) ,Time.deltaTime*10f);
			}

			if(m_UpdateChildRotation && IsBillboard)
			{
				foreach (Transform t in m_transforms)
				{
					// World rotation, so billboard items keep LookAngle however the ring turns.
					t.rotation = Quaternion.Euler(LookAngle);
				}
			}
		}
	}

	public void Next()
	{
		m_SelectedIndex++;
		if (m_SelectedIndex == m_transforms.Count)
		{
			m_SelectedIndex = 0;
		}
		if(ChangedCallback != null)
		{
			ChangedCallback(m_SelectedIndex);
		}
	}
	public void Prev()
	{
		m_SelectedIndex--;
		if (m_SelectedIndex == -1)
		{
			m_SelectedIndex = m_transforms.Count - 1;
		}
		if(ChangedCallback != null)
		{
			ChangedCallback(m_SelectedIndex);
		}
	}

	private Quaternion CalculateRotationForIndex(int index)
	{
		// Axis (0,1,0), 4 items and index 1 give DeltaRotation plus 90 on y, opposite in sign to
		// SetRotatePosition.
		return  Quaternion.Euler(DeltaRotation + (this.Axis * index * (360/m_transforms.Count)))  ;
	}
}
