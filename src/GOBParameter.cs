/*
 * Holds named Vector3 arrays set in the Unity Inspector and finds them by key with a binary
 * search. Entries are ordered by string.Compare on their keys. GetVector3ArrayParam sorts before
 * every lookup, while GetVector3ArrayParamFromArray expects SortArray to have run already.
 */
using System;
using UnityEngine;

public class GOBParameter : SlingSkillParameter {
	[Serializable]
	private class Vector3ArraySkillParam : IComparable<Vector3ArraySkillParam> {
		public string key;
		public Vector3[] value;

		public Vector3ArraySkillParam(string _key) {
			key = _key;
			value = null;
		}
		
		/// <summary>
		/// Array.Sort and Array.BinarySearch both use this key ordering, so the two always agree.
		/// </summary>
		public int CompareTo(Vector3ArraySkillParam other) {
			return string.Compare(key, other.key);
		}
	}

	[SerializeField]private Vector3ArraySkillParam[] m_Vec3ArrParamArray; // Inspectorに表示する必要のある配列だけ宣言

	public Vector3[] GetVector3ArrayParamFromArray(string key) {
		// ここにくる前には大体SortArrayで整列しないとだめだと思う
		int index = Array.BinarySearch(m_Vec3ArrParamArray, new Vector3ArraySkillParam(key));

		// A negative index means the key is absent or the array was unsorted. In that case every
		// entry is logged and null is returned.
		if(index<0) {
			Debug.LogError("Not found parameter. name = " + name + ", key = " + key);
			foreach(var it in m_Vec3ArrParamArray) {
				Debug.LogError("Param[" + it.key + "] : " + it.value);
			}
			return null;
		}                   
		return m_Vec3ArrParamArray[index].value;
	}

	public Vector3[] GetVector3ArrayParam(string key) {
		// 毎回整列
		SortArray ();

		Vector3[] valueInArray = GetVector3ArrayParamFromArray(key);
		if(valueInArray==null)
		{
			return null;
		}
		return valueInArray;
	}

	// 毎回整列. ロード直後に一回やることにする
	public void SortArray() {
		Array.Sort (m_Vec3ArrParamArray);
	}

}
