/*
 * Shows a limit-turn quest's destruction gauge: a row of segments that light up as the enemies'
 * total HP drops, a balloon and arrow marking the percentage, and reward icons placed along the
 * row. Open works only for limit-turn quests. It builds the segments once and then rebuilds the
 * reward icons from m_RewardData, which SetRewardData fills. SetMaxHpAll stores the full HP total,
 * and UpDateRate then tweens the shown rate toward one minus current HP over that total. The panel
 * slides between a shown and a hidden position through m_MoveLocator.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class Menu_DestructGauge : EX2D_GUIController
{
	//-----------------------------------------------.
	// private メンバ変数.

	[SerializeField]
	private List<GUIAnchor> m_LocatorAnchor = new List<GUIAnchor>();

	[SerializeField]
	private Transform m_GaugeLocator;

    /// <summary>
    /// Number of gauge segments built once by Initialize. The segment spacing and reward positions
    /// scale with it.
    /// </summary>
    [SerializeField]
    private int m_GaugeSetupNum = 2;

	[SerializeField]
	private GaugeLine m_GaugePrefab;

    /// <summary>
    /// Horizontal distance between neighbouring segments, in local units.
    /// </summary>
    [SerializeField]
    private float m_GaugeIntervalOffset = 8f;

    /// <summary>
    /// Colour stops spread evenly across the gauge, blended by GetRateColor.
    /// </summary>
    [SerializeField]
    private List<Color> m_GaugeDrawColorList = new List<Color>();

    [SerializeField]
    private PrefabLocator _balloonLocator;

    [SerializeField]
    private Transform m_GaugeArrowLocator;

    [SerializeField]
    private DestructRewardItem m_RewardPrefab;

    [SerializeField]
    private Transform m_RewardLocator;

    [SerializeField]
    private Transform m_MoveLocator;
	//-----------------------------------------------.
	private List<GaugeLine> m_GaugeObjCacheList = new List<GaugeLine>();

    private List<DestructRewardItem> m_RewardObjCacheList = new List<DestructRewardItem>();
	//-----------------------------------------------.
	private float m_TargetRate;

	private float m_CurrentRate;

    /// <summary>
    /// Total HP that UpDateRate measures the current enemy HP against.
    /// </summary>
    private float m_CacheMaxHpAll;

	//-----------------------------------------------.
	// public メンバ関数.
    public List<DestructReward> m_RewardData = new List<DestructReward>();
    //表示
	public override void Open( string animationName )
	{
        // For any other quest type, the menu stays closed and nothing is built.
        if ( Singleton<BattleManager>.I.BattleData.QuestType != QuestType.LimitTurn ) return;

        base.Open( animationName );

        Initialize();

        Show( true );
	}

    //非表示
    public override void Close( string animationName = "None" )
    {
        base.Close( animationName );
    }

    private void Initialize()
    {
        if (m_GaugeObjCacheList == null)
        {
            m_GaugeObjCacheList = new List<GaugeLine>();
        }

		// Segments are created only when the cache is empty, so later openings reuse them. Reward
		// icons are rebuilt on every opening.
		if (m_GaugeObjCacheList.Count <= 0) 
		{
            for (int i = 0; i < m_GaugeSetupNum; i++)
            {
                var segment = UnityEngine.Object.Instantiate( m_GaugePrefab.gameObject ) as GameObject;
                segment.name = segment.name + "_" + m_GaugeObjCacheList.Count.ToString("D2");
                var line = segment.GetComponent<GaugeLine>();
                m_GaugeObjCacheList.Add(line);
                line.SetColor( GetRateColor( (float)i / (float)m_GaugeSetupNum ) );
                segment.transform.parent = m_GaugeLocator;
                segment.transform.ClearLocal();
                // Centres the row by shifting it left by half the count times the offset, using
                // integer division. With 2 segments and offset 8, x is -8 for segment 0 and 0 for
                // segment 1. The z of -1 pushes segments in front of the locator.
                segment.transform.localPosition = Vector3.right * i * m_GaugeIntervalOffset
                                                    - Vector3.right * (m_GaugeSetupNum / 2) * m_GaugeIntervalOffset
                                                    + Vector3.forward * -1.0f;
                segment.SetLayer(this.gameObject.layer);
            }
        }

        // Each opening resets the shown rate to 0, so every segment starts unlit.
        m_CurrentRate = 0.0f;
        SetBreakRate(m_CurrentRate);

        SetupReward();
    }

    /// <summary>
    /// Appends to m_RewardData, and nothing here clears it, so repeated calls add duplicates. A
    /// null reward or a missing or empty turn list adds nothing.
    /// </summary>
    public void SetRewardData(BonusRewardModel bonusReward, int turnLimit)
    {
        if (bonusReward == null) { return; }

        List<TurnRewardItemModel> turnReward = bonusReward.turnItems;
        if (Singleton<HTTP>.I.HttpHostType != HTTP_HOST.PRODUCTION && turnReward == null)
        {
            turnReward = new List<TurnRewardItemModel>();
        }

        if (turnReward == null || turnReward.Count <= 0) { return; }

        // Each turn entry adds at most one reward at 100 percent: its first equipment with version
        // 1, or else its first item with that item's version. Entries with neither are skipped.
        turnReward.ForEach(
            (data) =>
            {
                var equipment = data.equipments;
                if( equipment != null && equipment.Count != 0)
                {
                    m_RewardData.Add(new DestructReward(100.0f, equipment[0].model, 1));
                    return;
                }
                var item = data.items;
                if( item != null && item.Count != 0)
                {
                    m_RewardData.Add(new DestructReward(100.0f, item[0].model, item[0].modelVersion));
                    return;
                }
            }
        );
    }

    public void SetupReward()
    {
        m_RewardObjCacheList.ForEach(
            (item) =>
            {
                UnityEngine.Object.Destroy(item.gameObject);
            }
        );
        // Old icons are destroyed and the cache is emptied first, so the icon list matches
        // m_RewardData one to one and in the same order.
        m_RewardObjCacheList.Clear();

        foreach (var item in m_RewardData)
        {
            float ratio = 100f;

            var rewardObj = UnityEngine.Object.Instantiate(m_RewardPrefab.gameObject) as GameObject;
            rewardObj.name = rewardObj.name + "_" + m_RewardObjCacheList.Count.ToString("D2");
            var rewardItem = rewardObj.GetComponent<DestructRewardItem>();
            m_RewardObjCacheList.Add(rewardItem);
            rewardItem.SetImage(item.path, item.ver, (ratio >= 100f));
            rewardItem.SetActiveGrayScale(false);
            rewardObj.transform.parent = m_RewardLocator;
            rewardObj.transform.ClearLocal();
            // Scales by the inverse of the locator's scale, so each icon ends up at 0.8 of the
            // locator's parent scale.
            rewardObj.transform.localScale = new Vector3( (1.0f / m_RewardLocator.localScale.x) * 0.8f, (1.0f / m_RewardLocator.localScale.y) * 0.8f, 1.0f );
            // x maps per from 0 to 100 across the gauge width, starting from the left end. With
            // offset 8, 2 segments and per 100, x is 16 - 8 = 8. For z, the first of 4 icons gets
            // -4 and the last gets -1.
            rewardObj.transform.localPosition = Vector3.right * (item.per * m_GaugeIntervalOffset * m_GaugeSetupNum / 100f)
                                                - Vector3.right * (m_GaugeIntervalOffset * m_GaugeSetupNum / 2)
                                                + Vector3.forward * (-1.0f * (m_RewardData.Count - m_RewardObjCacheList.Count) - 1.0f);
            rewardObj.SetLayer(this.gameObject.layer);
        }

        // Aligns the reward row horizontally with the gauge row.
        m_RewardLocator.localPosition = m_RewardLocator.localPosition.XReplacedBy( m_GaugeLocator.localPosition.x );
    }

    /// <summary>
    /// Stopping all tweens on this object also cancels a running slide from Move.
    /// </summary>
    public void UpDateRate()
    {
        iTween.Stop(gameObject);

        var hp = GetTargetHp();

        // The HP total is guarded against zero. For example, max 1000 and current 250 give 0.25,
        // so the gauge tweens to 0.75 over half a second.
        float targetRate = hp / Mathf.Max( 0.001f, m_CacheMaxHpAll );

        var from = m_CurrentRate;
        var to = 1.0f - targetRate;
        iTween.ValueTo(gameObject, iTween.Hash(
              "id", "Menu_RewardGauge_UpDateRate"
            , "from", from
            , "to", to
            , "time", 0.5f
            , "onupdate", (Action<float>)(val =>
            {
                m_CurrentRate = val;

                SetBreakRate(m_CurrentRate);
            })
        ));
    }

    /// <summary>
    /// turn indexes the reward icons in m_RewardData order. Out-of-range turns are ignored, and
    /// otherwise every icon but that one is hidden.
    /// </summary>
    public void SetActiveTurnReward( int turn, bool isAction = false )
    {
        if (turn < 0 || turn >= m_RewardObjCacheList.Count) { return; }

        var target = m_RewardObjCacheList.ElementAt( turn );

        if (target != null)
        {
            target.gameObject.SetActive( true );
        }

        Action action = () =>
        {
            m_RewardObjCacheList.FindAll(
                ( item ) => item != target
                ).ForEach(
                (o) =>
                {
                    o.gameObject.SetActive(false);
                }
            );
        };

        if (isAction)
        {
            // With isAction, the icon at turn−1 flies off before the others are hidden. Turn 0
            // has no previous icon and hides the others at once.
            MovePrevReward(turn > 0 ? m_RewardObjCacheList.ElementAt(turn - 1) : null, action);
        }
        else
        {
            action();
        }
    }

    /// <summary>
    /// With no item, the completion action runs at once. Otherwise the icon flies up and to the
    /// right while spinning, and then the action runs.
    /// </summary>
    private void MovePrevReward( DestructRewardItem item, Action onComplete )
    {
        if (item == null)
        {
            if(onComplete != null) { onComplete(); }
            return;
        }

        Vector3 basePos = item.transform.localPosition;
        Quaternion baseRot = item.transform.localRotation;

        iTween.ValueTo(
            item.gameObject,
            iTween.Hash(
                "from", 0.0f
                , "to", 1.0f
                , "time", 0.5f
                , "onupdate", (Action<float>)(value =>
                {
                    // The offset grows with the square of progress, reaching (400, 400) at the
                    // end. z is held at -5 so the icon draws in front.
                    item.transform.localPosition = basePos + new Vector3(value * value * 400f, value * value * 400f, -5f);
                    item.transform.localRotation = Quaternion.Slerp( baseRot, Quaternion.AngleAxis( value * (180 + baseRot.eulerAngles.z) * -1.0f, Vector3.forward ), value );
                })
                , "oncomplete", (Action)(() =>
                {
                    if(onComplete != null) { onComplete(); }
                })
            )
        );
    }

    public void SetBreakRate( float rate )
    {
        // Integer maths on whole percents. With 2 segments and rate 0.74, this is 2 * 74 / 100 = 1
        // lit segment, and rate 0.5 also lights 1.
        var litCount = m_GaugeObjCacheList.Count * Mathf.FloorToInt( rate * 100.0f ) / 100;
        for ( int i = 0; i < m_GaugeObjCacheList.Count; i++ )
        {
            m_GaugeObjCacheList[i].gameObject.SetActive( i < litCount );
        }

        MoveBalloon( rate, litCount );

        // The balloon shows the whole percent, rounded down. For example, 0.746 shows 74.
        m_BalloonLocator.SetText( Mathf.FloorToInt( rate * 100.0f ).ToString() );
    }

    /// <summary>
    /// Resets the shown rate but leaves the segments untouched until the next SetBreakRate or
    /// UpDateRate.
    /// </summary>
    public void SetMaxHpAll( float hp )
    {
        m_CacheMaxHpAll = hp;
        m_CurrentRate = 0f;
    }

    /// <summary>
    /// Sums the current HP of every non-player stage object.
    /// </summary>
    private float GetTargetHp()
    {
        return StageObjectManager.I.NonPlayers.Sum( nonPlayer => nonPlayer.GetStats().HP );
    }

	private void UpdateColor()
	{
		int i = 0;
		m_GaugeObjCacheList.ForEach(
			(gauge) =>
			{
                gauge.SetColor( GetRateColor((float)i / (float)m_GaugeObjCacheList.Count) );
				i++;
			}
		);
	}

    /// <summary>
    /// With no stops, the result is white, and a single stop is returned as is. Otherwise the 0 to
    /// 1 range is cut into equal bands, one per stop.
    /// </summary>
    private Color GetRateColor(float rate)
    {
        if (m_GaugeDrawColorList == null
         || m_GaugeDrawColorList.Count == 0)
        { return Color.white; }

        if (m_GaugeDrawColorList.Count == 1)
        { return m_GaugeDrawColorList.First(); }

        if (rate <= 0f)
        { return m_GaugeDrawColorList.First(); }

        if (rate >= 1f)
        { return m_GaugeDrawColorList.Last(); }

        // Example with 3 stops and rate 0.5: diff is 1/3, so the band index is 1.
        float diff = 1f / m_GaugeDrawColorList.Count;

        int index = 0;
        for (int i = 0; i < m_GaugeDrawColorList.Count; i++)
        {
            if (i * diff <= rate && rate < (i + 1) * diff)
            {
                index = i;
                break;
            }
        }

        // The position within the band is rescaled to 0 to 1. In the example, (0.5 - 1/3) * 3 =
        // 0.5, which gives a half blend of stop 1 and stop 2.
        float currentRate = rate - (diff * index);
        currentRate *= m_GaugeDrawColorList.Count;

        var cur = m_GaugeDrawColorList[index];
        // In the last band, next equals cur, so the colour stays flat there.
        var next = m_GaugeDrawColorList[Mathf.Min(index + 1, m_GaugeDrawColorList.Count - 1)];

        return Color.Lerp( cur, next, currentRate );
    }

    /// <summary>
    /// Puts the arrow over the first segment at 0, over the last at 1, and otherwise over the first
    /// unlit segment.
    /// </summary>
    private void MoveBalloon(float rate, int litCount)
    {
        GameObject gaugeObj = null;

        if (rate <= 0f)
        {
            gaugeObj = m_GaugeObjCacheList.First().SpriteObj;
        }
        else if (rate >= 1f)
        {
            gaugeObj = m_GaugeObjCacheList.Last().SpriteObj;
        }
        else
        {
            // litCount can equal the segment count only when the rate is 1 or more, which the
            // branch above handles.
            gaugeObj = m_GaugeObjCacheList[litCount].SpriteObj;
        }

        Mesh mesh = gaugeObj.GetComponent<MeshFilter>().sharedMesh;
        // Uses the segment's world x plus its mesh centre, so the arrow sits over the middle of
        // the drawn segment.
        m_GaugeArrowLocator.SetX(gaugeObj.transform.position.x + mesh.bounds.center.x);
    }

    public void Show(bool force = false)
    {
        Move(true, force);
    }

    public void Hide(bool force = false)
    {
        Move(false, force);
    }

    /// <summary>
    /// Shown means an m_MoveLocator y of 0, and hidden means y of -200.
    /// </summary>
    private void Move(bool show, bool force = false)
    {
        iTween.Stop(gameObject);

        float from = show ? 1f : 0f;
        float to = show ? 0f : 1f;

        float _target = -200.0f;

        // A forced move jumps straight to the end position, even when the menu is not open.
        if (force)
        {
            m_MoveLocator.localPosition = Vector3.up * to * _target;
            return;
        }

        // An animated slide runs only while the menu is fully opened.
        if (CurrentState != State.Opened) { return; }

        iTween.ValueTo(
            gameObject,
            iTween.Hash(
                "from", from
               , "to", to
               , "time", force ? 0.0001f : 0.5f
               , "easetype", iTween.EaseType.easeOutCubic
               , "onupdate", (Action<float>)(value =>
               {
                   m_MoveLocator.localPosition = Vector3.up * value * _target;
               })
            )
        );
    }
	//-----------------------------------------------.
	// protected / private メンバ関数.

    private RateBalloon m_BalloonLocator
    {
        get { return _balloonLocator.GetInstance<RateBalloon>(); }
    }


    private void DEBUG_SetRewardData()
    {
        if (Singleton<HTTP>.I.HttpHostType == HTTP_HOST.PRODUCTION) { return; }

        if (m_RewardData.Count > 0) { return; }

        m_RewardData.Add(new DestructReward(25f, "i_0001_10.png", 1));
        m_RewardData.Add(new DestructReward(50f, "i_0001_20.png", 1));
        m_RewardData.Add(new DestructReward(75f, "i_0001_30.png", 1));
        m_RewardData.Add(new DestructReward(100f, "i_0001_40.png", 1));
    }
}

[System.Serializable]
public class DestructReward
{
    /// <summary>
    /// Position along the gauge in percent. SetupReward maps 0 to the left end and 100 to the right
    /// end.
    /// </summary>
    public float per;
    public string path = string.Empty;
    public int ver = -1;

    public DestructReward(float percent, string imagePath, int imageVer)
    {
        per = percent;
        path = imagePath;
        ver = imageVer;
    }
}
