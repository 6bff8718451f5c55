using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Table of the quest characters of an area: the id a quest names and the face texture's file.
/// </summary>
public class UICharaFaceParam : ScriptableObject
{
	[System.Serializable]
	public class QuestCharacterName
	{
		public int id;
		public string filename;
	}

	public List<QuestCharacterName> QuestCharactreIdListInt = new List<QuestCharacterName>();
}
