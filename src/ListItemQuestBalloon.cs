/*
 * Shows one numbered balloon on a quest map. SetData records the id and displays id plus one. It
 * picks one icon group, label and particle by state index, and shows a cleared-over-total count of
 * sub quests across the given quests. The chosen group is kept in m_CurrentGroup and reused by
 * SetActive, so SetData must run first. IconGroup pairs a group object with an optional tween that
 * restarts whenever the group is shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ListItemQuestBalloon : MonoBehaviour
{
	[Serializable]
	public class IconGroup
	{
		public string name;

		public int id;

		public GameObject m_Grp;

		public iTweenEvent m_TweenEvent;

		/// <summary>
		/// The tween is stopped first, so hiding halts it and showing restarts it from the
		/// beginning.
		/// </summary>
		public void SetActive(bool state)
		{
			if (m_Grp != null)
			{
				m_Grp.SetActive(state);
			}
			if (m_TweenEvent != null)
			{
				m_TweenEvent.Stop();
				if (state)
				{
					m_TweenEvent.Play();
				}
			}
		}
	}

	[SerializeField]
	private int m_BalloonId;

	[SerializeField]
	private TextMeshHelper m_NumberLabel;

	[SerializeField]
	private exSpriteFont m_NumberSprite;

	private IconGroup m_CurrentGroup;

	[SerializeField]
	private GameObject m_FloatTarget;

	[SerializeField]
	private GameObject m_ShadowObj;

	public exSpriteFont m_SubQuestFont;

	public exSpriteFont m_SubQuestFontTotal;

	public GameObject m_SubQuestObj;

	[SerializeField]
	private List<IconGroup> m_IconList = new List<IconGroup>();

	[SerializeField]
	private List<GameObject> m_Labels = new List<GameObject>();

	[SerializeField]
	private List<GameObject> m_Particles = new List<GameObject>();

	public int BalloonId
	{
		get
		{
			return m_BalloonId;
		}
	}

	public TextMeshHelper NumberLabel
	{
		get
		{
			return m_NumberLabel;
		}
	}

	public exSpriteFont NumberSprite
	{
		get
		{
			return m_NumberSprite;
		}
	}

	public IconGroup CurrentGrp
	{
		get
		{
			return m_CurrentGroup;
		}
	}

	public List<GameObject> Labels
	{
		get
		{
			return m_Labels;
		}
	}

	public GameObject FloatTarget
	{
		get
		{
			return m_FloatTarget;
		}
	}

	public GameObject ShadowObj
	{
		get
		{
			return m_ShadowObj;
		}
	}

	public void SetData(int id, int state, bool isLabel = true, List<QuestDataModel> questModels = null)
	{
		m_BalloonId = id;
		m_NumberLabel.SetText((id + 1).ToString());
		m_NumberSprite.text = (id + 1).ToString();
		m_NumberSprite.Commit();
		// An out-of-range state falls back to index 1. For example, state 7 with four groups shows
		// the group, label and particle at index 1.
		if (state < 0 || state >= m_IconList.Count)
		{
			state = 1;
		}
		m_IconList.ForEach(delegate(IconGroup grp)
		{
			// A group is matched through the list index of the first entry with its id. That index
			// equals the group's own position when ids are unique.
			int groupIndex = m_IconList.FindIndex((IconGroup elem) => elem.id == grp.id);
			grp.SetActive(groupIndex == state);
			if (groupIndex == state)
			{
				m_CurrentGroup = grp;
			}
		});
		for (int i = 0; i < m_Labels.Count; i++)
		{
			if (m_Labels[i] != null)
			{
				m_Labels[i].SetActive(isLabel && i == state);
			}
		}
		for (int j = 0; j < m_Particles.Count; j++)
		{
			if (m_Particles[j] != null)
			{
				m_Particles[j].SetActive(j == state);
			}
		}
		// The text number label is always hidden. The sprite number shows unless the group name
		// contains "Boss".
		m_NumberLabel.gameObject.SetActive(false);
		m_NumberSprite.gameObject.SetActive(!m_CurrentGroup.name.Contains("Boss"));
		int subTotal = 0;
		int subCleared = 0;
		if (questModels != null)
		{
			// Quests with no sub list are skipped. Two quests with 3 and 2 sub quests, 4 of them
			// complete, show 4 over 5.
			foreach (QuestDataModel questModel in questModels)
			{
				if (questModel.sub == null || questModel.sub.Count == 0)
				{
					continue;
				}
				subTotal += questModel.sub.Count;
				foreach (SubQuestModel item in questModel.sub)
				{
					if (item.IsComplete)
					{
						subCleared++;
					}
				}
			}
		}
		if (subTotal == 0)
		{
			m_SubQuestObj.SetActive(false);
			return;
		}
		bool isBoss = m_CurrentGroup.name.Contains("Boss");
		bool isNew = m_CurrentGroup.name.Contains("New");
		// Groups whose name has neither "Boss" nor "New" get the counter lower, at y 54 and 0.8
		// scale. Boss and New groups use y 73 and full scale.
		if (!isBoss && !isNew)
		{
			m_SubQuestObj.transform.SetLocalY(54f);
			m_SubQuestFont.scale = new Vector2(0.8f, 0.8f);
			m_SubQuestFontTotal.scale = new Vector2(0.8f, 0.8f);
		}
		else
		{
			m_SubQuestObj.transform.SetLocalY(73f);
			m_SubQuestFont.scale = Vector2.one;
			m_SubQuestFontTotal.scale = Vector2.one;
		}
		m_SubQuestObj.SetActive(true);
		m_SubQuestFont.text = subCleared.ToString("0");
		m_SubQuestFontTotal.text = subTotal.ToString("0");
		m_SubQuestFont.Commit();
		m_SubQuestFontTotal.Commit();
	}

	public void SetActive(bool state)
	{
		if (!state && m_CurrentGroup.m_TweenEvent != null)
		{
			m_CurrentGroup.m_TweenEvent.Stop();
		}
		m_CurrentGroup.SetActive(state);
		// The rotation is reset to identity before playing again, so the tween restarts from
		// upright rather than from where it stopped.
		if (state && m_CurrentGroup.m_TweenEvent != null)
		{
			m_CurrentGroup.m_TweenEvent.transform.localRotation = Quaternion.identity;
			m_CurrentGroup.m_TweenEvent.Play();
		}
	}
}
