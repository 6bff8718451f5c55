/*
 * Activates the listed objects whose name matches a chosen name and deactivates all the others.
 * SetNext steps through the list in order, wrapping at the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToggleActiveObject : MonoBehaviour
{
	[SerializeField]
	TargetObjs targets = null;

	[SerializeField] private string m_InitTargetName;
	private string m_prevTarget = string.Empty;
	
	[System.Serializable]
	class TargetObjs
	{
		[SerializeField]
		List<TargetObj> list;
		
		public List<TargetObj> List { get { return list; } }
	}

	[System.Serializable]
	private class TargetObj
	{
		public string name;
		public GameObject obj;
	}

	void Awake()
	{
		if (string.IsNullOrEmpty(m_prevTarget))
		{
			Set(m_InitTargetName);
		}
	}
	
	public void Set(string targetName, bool force = false)
	{
		// Choosing the current name again does nothing unless force is set.
		if (!string.IsNullOrEmpty(m_prevTarget) && m_prevTarget.Equals(targetName) && !force) return;

		m_prevTarget = targetName;
		targets.List.ForEach(o =>
		{
			if(o.obj != null)
				o.obj.SetActive(!string.IsNullOrEmpty(o.name) && o.name.Equals(targetName));
		});
	}

	public int SetNext(bool force = false)
	{
		// Lists with zero or one entry return -1 and change nothing.
		if(targets.List.Count <= 1) return -1;
		var index = -1;
		if (!string.IsNullOrEmpty(m_prevTarget))
			index = targets.List.FindIndex(t => t.name.Equals(m_prevTarget));

		// With no previous name, or one not in the list, index is -1 and the first entry is
		// chosen; previous index 2 of 3 wraps to 0.
		Set(targets.List[(index+1)%targets.List.Count].name, force);

		return (index+1)%targets.List.Count;
	}
}
