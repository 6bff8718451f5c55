/*
 * Resizes an exSpriteBorder to a stored width and height chosen by key, then commits it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToggleBorderSetting : MonoBehaviour 
{
	[System.Serializable]
	public class BorderSetting
	{
		public string key;
		public exSpriteBorder border;
		public Vector2 size;
	}

	[SerializeField] List<BorderSetting> m_SettingList;
	
	public void SetBorder(string key)
	{
		if(null == m_SettingList || m_SettingList.Count <= 0)
		{
			return;
		}

		// The first matching key wins; an unknown key leaves every border unchanged.
		var setting = m_SettingList.Find(s => s.key.Equals(key));		
	
		if(setting != null)
		{
			setting.border.width = setting.size.x;
			setting.border.height = setting.size.y;
			setting.border.Commit();
		}
	}
}
