using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The face icon of a guide character, drawn on the renderer under FaceIconTrans. Faces come from
/// Resources by FACE_TYPE, or for quest characters from the area's texture bundle by file name.
/// </summary>
public class UICharaFace : MonoBehaviour
{
	public enum FACE_TYPE
	{
		NONE = -1,
		BORIS_NORMAL = 0,
		ERIE_NORMAL = 1,
	}

	public enum QUEST_CHARACTER_TYPE
	{
		NONE = -1,
		QUEST_BORIS = 0,
		QUEST_ERIE = 1,
	}

	private const string FacePath = "Textures/UI/Face/";

	[SerializeField]
	private Transform m_FaceIconTrans;

	private List<UICharaFaceParam.QuestCharacterName> m_FilenameTable = new List<UICharaFaceParam.QuestCharacterName>();

	public Transform FaceIconTrans
	{
		get { return m_FaceIconTrans; }
	}

	public ResourceHolder TextureHolder { get; set; }

	public static QUEST_CHARACTER_TYPE ConvertToQuestCharacterId(FACE_TYPE faceType)
	{
		switch (faceType) {
		case FACE_TYPE.BORIS_NORMAL:
			return QUEST_CHARACTER_TYPE.QUEST_BORIS;
		case FACE_TYPE.ERIE_NORMAL:
			return QUEST_CHARACTER_TYPE.QUEST_ERIE;
		default:
			return QUEST_CHARACTER_TYPE.NONE;
		}
	}

	public void SetCharacterFilenameTable(List<UICharaFaceParam.QuestCharacterName> list)
	{
		m_FilenameTable = list ?? new List<UICharaFaceParam.QuestCharacterName>();
	}

	public void SetIcon(FACE_TYPE faceType, Action onload = null)
	{
		SetTexture(Resources.Load(FacePath + faceType.ToString().ToLower()) as Texture2D, onload);
	}

	public void SetIcon(QUEST_CHARACTER_TYPE type, Action onload = null)
	{
		SetIcon((int)type, onload);
	}

	/// <summary>
	/// A quest character is looked up by id in the file name table and loaded from TextureHolder;
	/// without either, its face falls back to the FACE_TYPE of the same number.
	/// </summary>
	public void SetIcon(int questCharacterId, Action onload = null)
	{
		if (questCharacterId < 0)
			return;
		var entry = m_FilenameTable.Find(e => e.id == questCharacterId);
		if (entry != null && TextureHolder != null && TextureHolder.Contains(entry.filename)) {
			SetTexture(TextureHolder.Load<Texture2D>(entry.filename), onload);
			return;
		}
		SetIcon((FACE_TYPE)questCharacterId, onload);
	}

	private void SetTexture(Texture2D texture, Action onload)
	{
		Transform target = m_FaceIconTrans != null ? m_FaceIconTrans : transform;
		if (texture != null && target.renderer != null)
			target.renderer.material.mainTexture = texture;
		if (onload != null)
			onload();
	}
}
