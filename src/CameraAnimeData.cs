/*
 * ScriptableObject holding a cutscene's animation model, its Unity animation event keys, and the
 * object those events run on.
 */
using System.Collections.Generic;
using UnityEngine;

// カットシーンのデータ
[System.Serializable]
public class CameraAnimeData : ScriptableObject
{
	[SerializeField]
	public GameObject m_animeFbx;
   
    [SerializeField]
    public List<AnimationEvent> m_keyList;		// Unity式キーデータ
	
	[SerializeField]
	public GameObject m_target = null;	///< 実行オブジェクト

	public void OnSave()
	{
	}
}
