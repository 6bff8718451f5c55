/*
 * Builds a result-screen list with one entry per visible sub-quest and one achievement entry after
 * them, then drives their reward animations. SetData clones the entries, spaces them m_Margin
 * apart along one axis, appends the achievement entry and caches the sub-quest list. It can also
 * shift the anchor to center the group. Play and CreateCompleteUI read that cache and those
 * entries, so SetData must first run with non-empty input. Entries are matched to sub-quests by
 * their index among the visible ones, which is the order SetData adds them in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SubQuestInfoListResult : MonoBehaviour
{
    private enum ListDir
    {
        VERTICAL,
        HORIZON,
    }

    [SerializeField]
    private ListDir m_Dir;

    [SerializeField]
    private float m_Margin;

    [SerializeField]
    private Transform m_Anchor;

    [SerializeField]
    private bool m_IsEnableText = true;

    [SerializeField]
    private ResultSubQuest m_SubInfoPrefab;

    [SerializeField]
    private ResultSubQuestAchievement m_SubInfoAchievement;

    [SerializeField]
    private bool m_Centering = true;

    [SerializeField]
    private float m_IconScale = 1f;

    private List<ResultSubQuest> m_ItemList;

    private ResultSubQuestAchievement m_AchievementItem;

    private List<SubQuestModel> m_CachedSubInfoList;

    /// <summary>
    /// Destroys each spawned entry's GameObject and empties the list; the achievement entry is left
    /// as it is.
    /// </summary>
    private void ClearList()
    {
        if (m_ItemList != null)
        {
            m_ItemList.ForEach(delegate(ResultSubQuest item)
            {
                UnityEngine.Object.Destroy(item.gameObject);
            });
            m_ItemList.Clear();
        }
    }

	public void SetData(List<SubQuestModel> subInfo, List<UserUSPresentModel> compReward, bool result = true)
	{
		// Once entries exist, later calls do nothing, so the list is built only once per instance.
		if (m_ItemList != null && m_ItemList.Count > 0)
		{
			return;
		}
		this.ClearList();
		if (m_ItemList == null)
		{
			m_ItemList = new List<ResultSubQuest>();
		}
		if (subInfo == null || (subInfo != null && subInfo.Count == 0))
		{
			return;
		}
		// Missing or empty rewards also stop the build, and they do so before the cache is set.
		if (compReward == null || (compReward != null && compReward.Count == 0))
		{
			return;
		}
		this.m_CachedSubInfoList = subInfo;
		// allInfo keeps hidden sub-quests too; only the achievement entry receives it, while each
		// per-entry widget gets one visible sub-quest.
		List<SubQuestModel> allInfo = new List<SubQuestModel>(subInfo);
		List<SubQuestModel> visibleList = allInfo.FindAll((SubQuestModel info) => info.IsVisible);
		if (visibleList != null)
		{
			visibleList.ForEach(delegate(SubQuestModel info)
			{
				ResultSubQuest resultSubQuest = this.GenerateItem();
				if (resultSubQuest != null)
				{
					// Entries are parented under m_Anchor when it is set, else under this object,
					// so centering below can move the whole group by moving the anchor.
					resultSubQuest.transform.parent = ((!(this.m_Anchor != null)) ? base.transform : this.m_Anchor);
					resultSubQuest.transform.ClearLocal();
					if (this.m_Dir == SubQuestInfoListResult.ListDir.VERTICAL)
					{
						// m_ItemList.Count is read before Add, so entry n sits at n * m_Margin;
						// with a margin of 50 the third entry is at 100.
						resultSubQuest.transform.localPosition = new Vector3(0f, this.m_ItemList.Count * this.m_Margin, -1f);
					}
					else
					{
						resultSubQuest.transform.localPosition = new Vector3(this.m_ItemList.Count * this.m_Margin, 0f, -1f);
					}
					resultSubQuest.gameObject.SetLayer(base.gameObject.layer, false);
					resultSubQuest.SetData(info);
					this.m_ItemList.Add(resultSubQuest);
				}
			});
			// The achievement entry is placed at index Count, one slot past the last sub-quest
			// entry.
			this.m_AchievementItem = this.GenerateAchievementItem();
			this.m_AchievementItem.transform.parent = ((!(this.m_Anchor != null)) ? base.transform : this.m_Anchor);
			this.m_AchievementItem.transform.ClearLocal();
			if (this.m_Dir == SubQuestInfoListResult.ListDir.VERTICAL)
			{
				this.m_AchievementItem.transform.localPosition = new Vector3(0f, this.m_ItemList.Count * this.m_Margin, -1f);
			}
			else
			{
				this.m_AchievementItem.transform.localPosition = new Vector3(this.m_ItemList.Count * this.m_Margin, 0f, -1f);
			}
			this.m_AchievementItem.gameObject.SetLayer(base.gameObject.layer, false);
			// Only the first reward of compReward is passed on; any further elements are ignored.
			UserUSPresentModel userUSPresentModel = compReward[0];
			this.m_AchievementItem.SetData(allInfo, new PresentModel
			{
				type = userUSPresentModel.type,
				attributes = userUSPresentModel.attributes
			}, result);
			if (this.m_Anchor != null && this.m_Centering)
			{
				Vector3 localPosition = this.m_Anchor.localPosition;
				if (this.m_Dir == SubQuestInfoListResult.ListDir.VERTICAL)
				{
					// The vertical offset spans the entries plus the achievement slot: 3 entries
					// at margin 100 give y = -150. The horizontal case uses Count - 1, giving x =
					// -100 for the same input.
					localPosition.y = this.m_ItemList.Count * this.m_Margin * -0.5f;
				}
				else
				{
					localPosition.x = (this.m_ItemList.Count - 1) * this.m_Margin * -0.5f;
				}
				this.m_Anchor.localPosition = localPosition;
			}
		}
		// Indexes m_ItemList by the position in the visible list, so only visible entries that
		// are not NowAchieved are played.
		List<SubQuestModel> nowAchievedList = this.m_CachedSubInfoList.FindAll((SubQuestModel info) => !info.NowAchieved && info.IsVisible);
		// The index lines up with m_ItemList because entries were appended in visibleList order;
		// these events start with no callback.
		nowAchievedList.ForEach(delegate(SubQuestModel un)
		{
			base.StartCoroutine(this.m_ItemList[visibleList.IndexOf(un)].PlayEvent(null));
		});
	}

	public bool IsEnable
	{
		get
		{
			// True only after SetData has spawned at least one entry.
			return this.m_ItemList != null && this.m_ItemList.Count > 0;
		}
	}

    /// <summary>
    /// 個別報酬付与UIを生成する
    /// </summary>
    private ResultSubQuest GenerateItem()
    {
        // The clone has no parent until SetData assigns one.
        GameObject item       = Instantiate(m_SubInfoPrefab.gameObject) as GameObject;
        if (item == null)
        {
            return null;
        }
        return item.GetComponent<ResultSubQuest>();
    }

    /// <summary>
    /// 最終報酬付与UIを生成する
    /// </summary>
    private ResultSubQuestAchievement GenerateAchievementItem()
    {
        GameObject item = Instantiate(m_SubInfoAchievement.gameObject) as GameObject;
        if (item == null)
        {
            return null;
        }
        return item.GetComponent<ResultSubQuestAchievement>();
    }

    public void CreateCompleteUI()
    {
        if (m_AchievementItem == null)
        {
            return;
        }
        // The complete effect plays only when no cached sub-quest has userStatus 0; without an
        // achievement entry it is skipped entirely.
        List<SubQuestModel> list = m_CachedSubInfoList.FindAll((SubQuestModel sub) => sub.userStatus == 0);

		if (list.Count != 0)
		{
			return;
		}

		m_AchievementItem.CreateCompleteEffectAnimation();
	}

    public IEnumerator Play(Action onComplete)
    {
        // Only visible sub-quests achieved now are animated; visible_list supplies each one's
        // index into m_ItemList.
        List<SubQuestModel> complete_list = m_CachedSubInfoList.FindAll((SubQuestModel sub) => sub.NowAchieved && sub.IsVisible);
        List<SubQuestModel> visible_list = m_CachedSubInfoList.FindAll((SubQuestModel sub) => sub.IsVisible);

        if( (complete_list != null) && (complete_list.Count > 0) )
        {
            // Counts down as each entry's callback fires; the wait below ends when it reaches
            // zero.
            int complete_cnt = complete_list.Count;

            foreach (var sub in complete_list)
            {
                // Starts are staggered 0.35 s apart, so three entries start at 0.35, 0.70 and 1.05
                // s after Play begins.
                yield return new WaitForSeconds(0.35f);
                // Each callback also plays the item-get sound as well as decrementing the counter.
                Action action = () => { --complete_cnt; Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Player_GetItem); };
                
                StartCoroutine(m_ItemList[visible_list.IndexOf(sub)].PlayEvent(action));
            }

            // Polls once per frame; the loop, and so onComplete, finish only after every started
            // PlayEvent has invoked its callback.
            while (true)
            {
                yield return null;
                if( complete_cnt <= 0 )
                {
                    break;
                }
            }
            
            if (onComplete != null)
            {
                onComplete();
            }
        }
        else
        {
            // With nothing to animate, onComplete runs on the first step without waiting.
            if (onComplete != null)
            {
                onComplete();
            }
        }
		yield break;
	}
}
