/*
 * Builds one quest row from a QuestDataModel: battle count, name, stamina or ticket cost, campaign
 * text, difficulty, status marks, sub-quest panels, action icon and field synergy material.
 * SetData does this in one pass. Sub-quest panels that are still inactive are filled and scrolled
 * by coroutines that check each frame until their object becomes active. SwitchDrawGrp then cycles
 * the drawn group and shows the completion reward panel at index 2. LoadAnotherActionIcon fetches
 * a replacement cost icon over HTTP and scales it when the texture arrives, and Resize applies the
 * scale for the current orientation.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ListItemQuest : MonoBehaviour
{
	[SerializeField]
	private TextMeshHelper m_TextBattleCount;

	[SerializeField]
	private TextMeshHelper m_TextQuestName;

	[SerializeField]
	private TextMeshHelper m_TextStamina;

	[SerializeField]
	private TextMeshHelper m_TextCampaign;

	[SerializeField]
	private GameObject m_Clear;

	[SerializeField]
	private GameObject m_New;

	[SerializeField]
	private GameObject m_Special;

	[SerializeField]
	private GameObject m_Multi;

	[SerializeField]
	private GameObject m_NewLabel;

	[SerializeField]
	private Transform m_Banner;

	[SerializeField]
	private DifficaltyCount m_Difficult;

	[SerializeField]
	private GameObject m_CampainGrp;

	[SerializeField]
	private ToggleActiveObject m_ToggleActiveDrawGrp;

	[SerializeField]
	private ToggleTransformTweener m_BaseInfoPosTweener;

	[SerializeField]
	private SubQuestInfoList m_SubQuestInfo;

	[SerializeField]
	private SubQuestInfoList m_SubQuestInfoIcon;

	[SerializeField]
	[Header("【英語版限定】")]
	[Tooltip("【英語版限定】")]
	private SubQuestRewardsUSList m_SubQuestRewards;

	[SerializeField]
	[Tooltip("【英語版限定】")]
	[Header("【英語版限定】")]
	private GameObject m_BGSubQuestRewardNew;

	[SerializeField]
	[Header("【英語版限定】")]
	[Tooltip("【英語版限定】")]
	private GameObject m_BGSubQuestRewardClear;

	[SerializeField]
	[Header("【英語版限定】")]
	[Tooltip("【英語版限定】")]
	private SubQuestCompRewardsUS m_SubQuestCompRewards;

	[SerializeField]
	[Space(15f)]
	private exSprite m_ActionIcon;

	[SerializeField]
	private ToggleActiveObject m_ToggleActiveActionIcon;

	[SerializeField]
	private IconMaterial m_IconMaterial;

	[SerializeField]
	private SynergyCount m_FieldSynergyList;

	/// <summary>
	/// The target icon size used when the ticket's scale setting is negative.
	/// </summary>
	private float ACTION_ICON_BASE_SCALE = 22f;

	public TextMesh TextQuestName
	{
		get
		{
			return m_TextQuestName.textMesh;
		}
	}

	public GameObject CampainGrp
	{
		get
		{
			return m_CampainGrp;
		}
	}

	public void SetData(Menu_Quest.Mode mode, QuestDataModel quest, string additionalMessage = "", List<SubQuestModel> sub = null, List<UserUSPresentModel> compRewards = null)
	{
		string phaseCountText = quest.phaseCount.ToString();
		string questName = quest.name;
		// Ticket quests show the ticket cost and all others show the action cost.
		string costText = (!quest.isTicket) ? quest.requiredAction.ToString() : quest.requiredTicket.ToString();
		// NORMAL plus SPECIAL and MULTI are drawn; any other mode hides the row and leaves
		// every field untouched.
		if (mode != Menu_Quest.Mode.NORMAL)
		{
			if (mode != Menu_Quest.Mode.SPECIAL && mode != Menu_Quest.Mode.MULTI)
			{
				base.gameObject.SetActive(false);
				return;
			}
		}
		m_TextBattleCount.SetText(phaseCountText);
		m_TextQuestName.SetText(questName);
		// Names wider than 190 units are squeezed. A width of 380 gives scaleX 0.5 and scaleY 1 -
		// 0.5/2 = 0.75, so the height shrinks half as much as the width. Narrower names keep their
		// current scale.
		float scaleX = 190f / m_TextQuestName.textMesh.renderer.bounds.size.x;
		if (scaleX < 1f)
		{
			float scaleY = 1f - (1f - scaleX) / 2f;
			m_TextQuestName.transform.localScale = new Vector3(scaleX, scaleY, 1f);
		}
		m_TextStamina.SetText(costText);
		// The campaign group is shown only for a non-empty message. The scroller component is
		// optional and starts scrolling only if it is present.
		m_CampainGrp.SetActive(!string.IsNullOrEmpty(additionalMessage));
		if (!string.IsNullOrEmpty(additionalMessage))
		{
			m_TextCampaign.SetText(GameString.DecodeString(additionalMessage));
			TextMeshScroller scroller = m_TextCampaign.GetComponent<TextMeshScroller>();
			if (scroller != null)
			{
				scroller.CheckAndStartScroll();
			}
		}
		m_BaseInfoPosTweener.Init();
		if (m_Difficult != null)
		{
			// A difficulty below 1 hides the difficulty count instead of showing zero.
			if (quest.difficulty < 1)
			{
				m_Difficult.gameObject.SetActive(false);
			}
			else
			{
				m_Difficult.gameObject.SetActive(true);
				m_Difficult.SetDiff(quest.difficulty);
			}
		}
		if (mode == Menu_Quest.Mode.SPECIAL)
		{
			m_Special.SetActive(true);
			m_Clear.SetActive(false);
			m_New.SetActive(false);
			m_NewLabel.SetActive(false);
			m_Multi.SetActive(false);
		}
		else if (mode == Menu_Quest.Mode.MULTI)
		{
			m_Special.SetActive(false);
			m_Clear.SetActive(false);
			m_New.SetActive(false);
			m_NewLabel.SetActive(false);
			m_Multi.SetActive(true);
		}
		else
		{
			// In NORMAL mode, status 9 turns on m_Clear and any other status turns on m_New.
			// Status 0 also shows the new label.
			m_Clear.SetActive(quest.userStatus == 9);
			m_New.SetActive(quest.userStatus != 9);
			m_Special.SetActive(false);
			m_NewLabel.SetActive(quest.userStatus == 0);
			m_Multi.SetActive(false);
		}
		m_Banner.gameObject.SetActive(false);
		if (quest.userStatus == 0)
		{
			// The label scales up to 1.1 times its size over 0.3 seconds and back, looping.
			iTween.ScaleBy(m_NewLabel, iTween.Hash("amount", 1.1f * Vector3.one, "time", 0.3f, "looptype", iTween.LoopType.pingPong));
		}
		bool hasAddedInfo = false;
		// hasAddedInfo selects the "Add" layout of the base info tweener. It is set by sub-quest
		// data or by a non-empty addMsg.
		if (sub != null && m_SubQuestInfo != null)
		{
			m_SubQuestInfo.SetData(sub);
			m_SubQuestInfoIcon.SetData(sub);
			hasAddedInfo = true;
			StartCoroutine(StartSubMissionInfoScrol());
			// Only the first completion reward is used. Its type and attributes are copied into a
			// new PresentModel for the completion reward panel.
			if (compRewards != null && compRewards.Count != 0 && m_SubQuestRewards != null)
			{
				StartCoroutine(SetSubMissionReward(sub));
				StartCoroutine(StartSubMisionScrol());
				PresentModel presentModel = new PresentModel();
				presentModel.type = compRewards[0].type;
				presentModel.attributes = compRewards[0].attributes;
				m_SubQuestCompRewards.SetData(sub, presentModel);
			}
		}
		else if (!string.IsNullOrEmpty(quest.addMsg))
		{
			hasAddedInfo = true;
		}
		m_BaseInfoPosTweener.Set((!hasAddedInfo) ? "Default" : "Add");
		if (quest.isTicket && Singleton<LocalCacheManager>.I.Ticket != null)
		{
			bool noIconImage = string.IsNullOrEmpty(Singleton<LocalCacheManager>.I.Ticket.anotherActionIconImage);
			m_ActionIcon.gameObject.SetActive(!noIconImage);
			if (!noIconImage)
			{
				// The version passed to the loader is at least 1, so a zero or negative cached
				// version becomes 1.
				LoadAnotherActionIcon(Singleton<LocalCacheManager>.I.Ticket.anotherActionIconImage, Mathf.Max(Singleton<LocalCacheManager>.I.Ticket.anotherActionIconVersion, 1));
			}
		}
		m_ToggleActiveActionIcon.Set((!quest.isTicket) ? "Stamina" : "Ticket", false);
		if (m_IconMaterial != null)
		{
			bool isEnableMaterial = quest.IsEnableMaterial;
			m_IconMaterial.transform.parent.gameObject.SetActive(isEnableMaterial);
			if (isEnableMaterial)
			{
				// Entries that are null or have material 0 or 99 are dropped. The list is sorted
				// by rate ascending, so Last is the highest rate: rates 5 and 10 show the material
				// of the rate-10 entry. If nothing is left, icon 99 is shown and the synergy list
				// is hidden.
				List<FieldSynergy> list = (from fs in quest.fieldSynergy.Where((FieldSynergy fs) => fs != null).Where((FieldSynergy fs) => fs.material != 0)
					.Where((FieldSynergy fs) => fs.material != 99)
					select fs).ToList();
				if (list.Any())
				{
					list.Sort((FieldSynergy a, FieldSynergy b) => (a.rate >= b.rate) ? 1 : (-1));
					m_IconMaterial.SetMaterialIcon(list.Last().material);
					m_FieldSynergyList.gameObject.SetActive(true);
					m_FieldSynergyList.SetSynergy(list);
				}
				else
				{
					m_IconMaterial.SetMaterialIcon(99);
					m_FieldSynergyList.gameObject.SetActive(false);
				}
			}
			else
			{
				m_FieldSynergyList.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Checks once per frame until the sub-quest info object is itself active, then starts its
	/// scroll. It keeps waiting for as long as the object stays inactive.
	/// </summary>
	private IEnumerator StartSubMissionInfoScrol()
	{
		while (!m_SubQuestInfo.gameObject.activeSelf)
		{
			yield return null;
		}
		m_SubQuestInfo.StartScroll();
	}

	private IEnumerator StartSubMisionScrol()
	{
		while (!m_SubQuestRewards.gameObject.activeSelf)
		{
			yield return null;
		}
		m_SubQuestRewards.StartScroll();
	}

	/// <summary>
	/// Uses the same wait as the scroll coroutines, so reward data is set only once the rewards
	/// panel is active.
	/// </summary>
	private IEnumerator SetSubMissionReward(List<SubQuestModel> models)
	{
		while (!m_SubQuestRewards.gameObject.activeSelf)
		{
			yield return null;
		}
		m_SubQuestRewards.SetData(models);
	}

	/// <summary>
	/// Without a ScaleOrientationHandler, the current scale is kept.
	/// </summary>
	public void Resize()
	{
		ScaleOrientationHandler scaleHandler = GetComponent<ScaleOrientationHandler>();
		if (scaleHandler != null)
		{
			if (Singleton<OrientationManager>.I.CurrentMode == OrientationManager.Orientation.PORTRAIT)
			{
				base.transform.localScale = scaleHandler.portraitLocalScale;
			}
			else
			{
				base.transform.localScale = scaleHandler.landscapeLocalScale;
			}
		}
	}

	/// <summary>
	/// Does nothing unless sub-quest info exists, is enabled, and the rewards list is assigned.
	/// SetNext advances the toggle and returns the new index. At index 2 the completion rewards
	/// show, with backgrounds matching the current new and clear marks; at any other index all
	/// three are hidden.
	/// </summary>
	public void SwitchDrawGrp()
	{
		if (m_SubQuestInfo == null)
		{
			return;
		}
		if (!m_SubQuestInfo.IsEnable)
		{
			return;
		}
		if (!(m_SubQuestRewards == null))
		{
			int drawGrpIndex = m_ToggleActiveDrawGrp.SetNext();
			if (drawGrpIndex == 2)
			{
				m_SubQuestCompRewards.SetActive(true);
				m_BGSubQuestRewardNew.SetActive(m_New.activeSelf);
				m_BGSubQuestRewardClear.SetActive(m_Clear.activeSelf);
			}
			else
			{
				m_SubQuestCompRewards.SetActive(false);
				m_BGSubQuestRewardNew.SetActive(false);
				m_BGSubQuestRewardClear.SetActive(false);
			}
		}
	}

	public void SetActiveCampainGrp(bool active)
	{
		m_CampainGrp.SetActive(active);
	}

	/// <summary>
	/// The icon stays hidden until the texture arrives, and a null texture leaves it hidden.
	/// </summary>
	public void LoadAnotherActionIcon(string imgPath, int version)
	{
		m_ActionIcon.gameObject.SetActive(false);
		Singleton<HTTPRequest2>.I.LoadImage(imgPath, version, delegate(Texture2D texture, string path)
		{
			if (texture != null)
			{
				m_ActionIcon.gameObject.SetActive(true);
				m_ActionIcon.renderer.material.mainTexture = texture;
				m_ActionIcon.width = texture.width;
				m_ActionIcon.height = texture.height;
				m_ActionIcon.color = Color.white;
				// A scale setting of 0 keeps the native size, a positive value is the target size,
				// and a negative one uses ACTION_ICON_BASE_SCALE. A 64 by 32 texture with a
				// negative setting is scaled by 22 / 64, about 0.34.
				float iconSize = Mathf.Max(m_ActionIcon.width, m_ActionIcon.height);
				float targetSize = ACTION_ICON_BASE_SCALE;
				if (Singleton<LocalCacheManager>.I.Ticket.anotherActionIconScale == 0)
				{
					targetSize = iconSize;
				}
				else if (Singleton<LocalCacheManager>.I.Ticket.anotherActionIconScale > 0)
				{
					targetSize = Singleton<LocalCacheManager>.I.Ticket.anotherActionIconScale;
				}
				float iconScale = targetSize / iconSize;
				m_ActionIcon.scale = Vector2.one * iconScale;
				m_ActionIcon.Commit();
			}
		});
	}
}
