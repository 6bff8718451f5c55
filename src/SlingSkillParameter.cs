/*
 * Holds string-keyed int and float skill parameters on a ScriptableObject and finds them by binary
 * search on the key. GetIntParam and GetFloatParam sort both arrays before each lookup, so the
 * serialized order does not matter. A missing key logs every entry of that array and yields zero.
 */
using System;
using UnityEngine;

public class SlingSkillParameter : ScriptableObject
{
    [Serializable]
    public class IntSkillParam : IComparable<IntSkillParam>
    {
        public string key;
        public int value;

        public IntSkillParam(string _key)
        {
            key = _key;
        }

        /// <summary>
        /// Sorting and BinarySearch both use this ordering, which keeps the search consistent with
        /// the sort.
        /// </summary>
        public int CompareTo(IntSkillParam other)
        {
            return string.Compare(key, other.key);
        }
    }

    [Serializable]
    public class FloatSkillParam : IComparable<FloatSkillParam>
    {
        public string key;
        public float value;

        public FloatSkillParam(string _key)
        {
            key = _key;
        }

        public int CompareTo(FloatSkillParam other)
        {
            return string.Compare(key, other.key);
        }
    }

    [SerializeField]
    IntSkillParam[] m_IntParamArray;
    [SerializeField]
    FloatSkillParam[] m_FloatParamArray;

    /// <summary>
    /// Needs m_IntParamArray already sorted by key; called directly on unsorted data, it may miss
    /// keys that exist. With duplicate keys, any one match may be returned.
    /// </summary>
    public int GetIntParamFromArray(string key)
    {
        int param_index = Array.BinarySearch(m_IntParamArray, new IntSkillParam(key));

        if (param_index < 0)
        {
            Debug.LogError("Not found parameter. name = " + name + ", key = " + key);

            foreach (var param in this.m_IntParamArray)
            {
                Debug.LogError("Param[" + param.key + "] : " + param.value);
            }

            return 0;
        }

        return this.m_IntParamArray[param_index].value;
    }

    public float GetFloatParamFromArray(string key)
    {
        int param_index = Array.BinarySearch(this.m_FloatParamArray, new FloatSkillParam(key));

        if (param_index < 0)
        {
            Debug.LogError("Not found parameter. name = " + name + ", key = " + key);

            foreach (var param in this.m_FloatParamArray)
            {
                Debug.LogError("Param[" + param.key + "] : " + param.value);
            }

            return 0.0F;
        }

        return this.m_FloatParamArray[param_index].value;
    }

    /// <summary>
    /// Sorts both arrays on every call, even though only the int array is searched.
    /// </summary>
    public int GetIntParam(string key)
    {
        Sort();

		int param = GetIntParamFromArray(key);

		return param;
    }

    public float GetFloatParam(string key)
    {
        Sort();

		float param = GetFloatParamFromArray(key);

		return param;
    }

	public void Sort()
	{
        Array.Sort(this.m_IntParamArray);
        Array.Sort(this.m_FloatParamArray);
	}
}
