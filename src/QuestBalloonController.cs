/*
 * Spawns a quest balloon under each locator, picks its state from the summed quest statuses, and
 * scales the balloons in one after another. Once the last balloon has grown, balloons outside
 * group id 1 start a looping bob and shadow pulse, and then the caller's callback runs. Labels of
 * balloons whose status sum is one quest short of full are held back in a shared list, so
 * SetActiveLabels can show them later. That call also plays the unlock sound flagged during
 * OpenBalloons. OpenBalloons clears the previous balloons first, so each call replaces the old set
 * rather than adding to it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class QuestBalloonController : MonoBehaviour
{
    #region define

    #endregion

    #region member

    [SerializeField]
    private GameObject m_ListItemBalloonPrefab;
    /// <summary>
    /// Name given to every spawned balloon; DestryBalloons destroys only list entries that still
    /// carry it.
    /// </summary>
    private string bln_name_suffix = "ButtonBalloon";

    /// <summary>
    /// Last cell of the current CellAnimation run; only that cell's tween completion fires the
    /// run's callback.
    /// </summary>
    private GameObject m_AnimationHash;

    /// <summary>
    /// Length of one half of the floating ping-pong, in seconds, shared by the bob and the shadow
    /// pulse.
    /// </summary>
    private float m_NewIconSec = 1.5f;

    private iTween.EaseType m_NewIconEaseType = iTween.EaseType.easeInCubic;

    /// <summary>
    /// Set during OpenBalloons when a single-quest balloon with no started quest is found while the
    /// QUEST tutorial check passes; SetActiveLabelsDelay plays the unlock sound and clears it.
    /// </summary>
    private bool m_IsBalloonSe;
    #endregion

    #region UnityMethod
    #endregion

    #region OpenBalloons

    /// <summary>
    /// Balloons spawned by the last OpenBalloons; they are animated, toggled and destroyed as a
    /// group.
    /// </summary>
    List<GameObject> m_BalloonListItems = new List<GameObject>();
    /// <summary>
    /// Label objects kept hidden at open time and shown or hidden later by SetActiveLabels.
    /// </summary>
    List<GameObject> m_LateActiveLabelList = new List<GameObject>();

    public void OpenBalloons(List<Transform> locators, List<QuestBalloonModel> balloonModelList, string locNameSfx, Action callback = null)
    {
        // Reset so that only balloons from this call can request the unlock sound.
        m_IsBalloonSe = false;
        this.DestryBalloons();
        if (m_LateActiveLabelList == null)
        {
            m_LateActiveLabelList = new List<GameObject>();
        }
        else
        {
            m_LateActiveLabelList.Clear();
        }

        foreach (var locator in locators)
        {
            locator.gameObject.SetActive(true);
            var newBalloon = Instantiate(m_ListItemBalloonPrefab) as GameObject;
            if (newBalloon != null)
            {
                newBalloon.SetActive(true);
                newBalloon.name = this.bln_name_suffix;
                newBalloon.transform.parent = locator;
                newBalloon.transform.ClearLocal();
                // Starts flat so the ScaleIn tween in CellAnimation can grow it to full size.
                newBalloon.transform.localScale = new Vector3(0, 0, 1);
                // The locator name minus the suffix must be an integer, or int.Parse throws; for
                // example, a locator named "Loc3" with suffix "Loc" gives location 3.
                int locationId = int.Parse(locator.name.Replace(locNameSfx, string.Empty));
                int state;
                int metQuestCount = 0;
                bool isActiveLabel = true;

                QuestBalloonModel balloonModel = null;
                // Takes the model at index locationId, so a location past the end of the list
                // leaves balloonModel null.
                for (int i = 0; i < balloonModelList.Count; i++)
                {
                    var b = balloonModelList[i];
                    if (i == locationId)
                    {
                        balloonModel = b;
                        break;
                    }
                }

                if (balloonModel == null)
                {
                    // A location without a model gets no balloon in the list, and its locator is
                    // hidden.
                    locator.gameObject.SetActive(false);
                    continue;
                }
                else
                {
                    foreach (var quest in balloonModel.quests)
                    {
                        metQuestCount += quest.userStatus;
                    }

                    // Each quest adds its userStatus. The balloon counts as complete (state 1)
                    // only when the sum equals 9 per quest, e.g. three quests summing to 27.
                    if (metQuestCount == (balloonModel.quests.Count * 9))
                    {
                        state = 1;
                    }
                    else
                    {
                        state = 0;
                        // When the sum is exactly one quest short of that total, e.g. 18 for three
                        // quests, SetData does not show the labels; they are collected so
                        // SetActiveLabels can reveal them later.
                        isActiveLabel = metQuestCount == ((balloonModel.quests.Count - 1) * 9); 
                        if (isActiveLabel)
                        {
                            isActiveLabel = false;
                            foreach (var item in newBalloon.GetComponent<ListItemQuestBalloon>().Labels)
                            {
                                if (item == null)
                                {
                                    continue;
                                }
                                m_LateActiveLabelList.Add(item);
                            }

							// Only the first qualifying balloon of an open can set the sound flag.
							if (!m_IsBalloonSe)
							{
								List<QuestDataModel> isNewQuest = balloonModel.quests.FindAll(
									delegate(QuestDataModel m)
									{
										return m.userStatus != 0;
									});

	                            // With a single quest the sum is already 0 here. The sound is
	                            // requested only if no quest has a nonzero status and the QUEST
	                            // tutorial check returns true.
	                            if (balloonModel.quests.Count == 1)
	                            {
									if (isNewQuest == null || isNewQuest.Count <= 0)
									{
										if(Singleton<LoginManager>.I.CheckTutorial(TUTORIAL_FLAG.QUEST))
										{
											m_IsBalloonSe = true;
										}
									}
	                            }
							}
                        }
                    }

                    // Only balloons that reach this point join the list; state and the label flag
                    // decide how SetData draws them.
                    newBalloon.GetComponent<ListItemQuestBalloon>().SetData(locationId, state, isActiveLabel, balloonModel.quests);
                    m_BalloonListItems.Add(newBalloon);

                    continue;
                }
            }
        }

        // The callback fires from the last balloon's tween; with no balloons CellAnimation calls
        // it at once.
        CellAnimation(m_BalloonListItems, "ScaleIn", delegate()
        {
            m_BalloonListItems.ForEach(delegate(GameObject bln)
            {
                Vector3 nowpos = bln.transform.localPosition;
                var newicomp = bln.GetComponent<ListItemQuestBalloon>();

                // Balloons whose current group id is 1 stay still; the others float.
                if (newicomp.CurrentGrp.id != 1)
                {
                    // One random delay in [0,1] seconds is shared by the bob and the shadow, which
                    // keeps the two in step.
                    float tmpRate = UnityEngine.Random.value;
                    StartCoroutine(LocalPosUpdown(newicomp.FloatTarget, nowpos, tmpRate));
                    StartCoroutine(LocalScaleUpdown(newicomp.ShadowObj, Vector3.one, tmpRate));
                }
            });

            if (callback != null)
            {
                callback.Invoke();
            }
        }
        );
    }

    /// <summary>
    /// Destroys only entries that are still alive and still named with the balloon suffix, then
    /// empties the list either way.
    /// </summary>
    public void DestryBalloons()
    {
        if (m_BalloonListItems.Count > 0)
        {
            foreach (var item in m_BalloonListItems)
            {
                if (item != null && item.name.Equals(bln_name_suffix))
                {
                    Destroy(item);
                }
            }
        }
        m_BalloonListItems.Clear();
    }

    public void SetActiveBalloons(bool state)
    {
        // Toggles both the GameObject and the ListItemQuestBalloon's own active state for every
        // living balloon.
        m_BalloonListItems.ForEach(delegate(GameObject bln)
        {
            if (bln != null && bln.gameObject != null)
            {
                bln.gameObject.SetActive(state);
                ListItemQuestBalloon lisn = bln.GetComponent<ListItemQuestBalloon>();
                lisn.SetActive(state);
            }
        });
    }

    /// <summary>
    /// ball.ImgMask.spriteNameが2桁のサイズのままで 
    /// チュートリアルとかで、ただ単に　SetActiveBalloonsだと位置調整が できないので、
    /// ラベル非表示情報は作っておいて なにかのあとに、本当に表示する必要があるときだけ 調整する様にする！
    /// </summary>
    public void SetActiveLabels(bool state, float delay)
    {
        // Runs as a coroutine on this component, so deactivating or destroying this GameObject
        // stops a pending delay.
        StartCoroutine(SetActiveLabelsDelay(state, delay));
    }

    private IEnumerator SetActiveLabelsDelay(bool state, float delay)
    {
        // With no deferred labels it returns at once, and a pending unlock sound stays flagged.
        if (m_LateActiveLabelList.Count <= 0)
        {
            yield break;
        }

        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        m_LateActiveLabelList.ForEach(delegate(GameObject label)
        {
            if (label != null)
            {
                label.SetActive(state);
            }
        });

        // The unlock sound plays at most once per flag, right after the labels change.
        if (m_IsBalloonSe)
        {
            m_IsBalloonSe = false;
			Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.BalloonUnlock, 1f, 1f);
        }
    }

    /// <summary>
    /// Must be run through StartCoroutine; a delay of zero or less destroys the balloons on the
    /// first step.
    /// </summary>
    public IEnumerator DestryBalloons(float delay)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        DestryBalloons();
    }
    #endregion

    #region Method
    //============================================================================
    //
    //                                 Method
    //
    //============================================================================
    //バルーンだけ一定間隔でスケールインする
    private void CellAnimation(List<GameObject> cells, string mode, Action callback = null)
    {
        // With nothing to animate, the callback runs immediately.
        if (cells == null || cells.Count == 0)
        {
            if (callback != null)
            {
                callback.Invoke();
            }
            return;
        }

        int cnt = 0;
        // Recorded before any tween starts. The last cell has the longest delay and every tween
        // lasts 0.5 s, so its completion marks the end of the run.
        m_AnimationHash = cells[cells.Count - 1];

        cells.ForEach(delegate(GameObject cell)
        {
            switch (mode)
            {
                case "ScaleIn":
                    cell.transform.localScale = new Vector3(0, 0, 1);
                    // Staggers the starts by 0.05 s per cell: the first cell grows after 0.05 s,
                    // the third after 0.15 s.
                    ++cnt;
                    iTween.ScaleTo(
                        cell,
                        iTween.Hash(
                            "x", 1f,
                            "y", 1f,
                            "time", 0.5f,
                            "delay", cnt * 0.05f,
                            "oncomplete", (Action)delegate()
                            {
                                if (m_AnimationHash.Equals(cell))
                                {
						        	if(callback != null)
						        	{
                                    	callback.Invoke();
						        	}
                                }
                            }
                        ));
                    break;
                // Any other mode starts no tween, so the callback never fires.
                default:
                    break;
            }
        });
    }

    //フロートオブジェクトを上下させる
    private IEnumerator LocalPosUpdown(GameObject obj, Vector3 basepos, float delay)
    {
        // obj is checked after the wait because it can be destroyed while waiting.
        yield return new WaitForSeconds(delay);
        if (obj == null)
        {
            yield break;
        }

        iTween.ValueTo(
            obj,
            iTween.Hash(
                "from", 0f,
                "to", 1f,
                "time", m_NewIconSec,
                "looptype", iTween.LoopType.pingPong,
                "easetype", m_NewIconEaseType,
                "onupdate", (Action<float>)delegate(float value)
                {
                    // Lifts the float target up to 10 units above its base position and back,
                    // looping.
                    obj.transform.localPosition = basepos + Vector3.up * value * 10f;
                }
            ));
    }

    //フロートオブジェクトの 大きさを上下させる
    private IEnumerator LocalScaleUpdown(GameObject obj, Vector3 basescale, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (obj == null)
        {
            yield break;
        }

        iTween.ValueTo(
            obj,
            iTween.Hash(
                "from", 0f,
                "to", 1f,
                "time", m_NewIconSec,
                "looptype", iTween.LoopType.pingPong,
                "easetype", m_NewIconEaseType,
                "onupdate", (Action<float>)delegate(float value)
                {
            		// Grows x and y by up to 0.2 over the base scale, e.g. from (1,1,1) to
            		// (1.2,1.2,1), and back.
            		obj.transform.localScale = basescale + new Vector3(1,1,0) * value / 5f;
                }
            ));
    }
    #endregion
}
