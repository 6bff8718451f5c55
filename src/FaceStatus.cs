/*
 * Writes the player's name, money, crystals, level, experience gauge, rank and stamina into a
 * status header from MyModel and MyExtModel. ReflectUserStatus fills everything and ends with
 * UpdateStamina. UpdateStamina can also be called alone to refresh the stamina count, gauge and
 * countdown. initIconBadge applies a rank badge texture and clears the flag that Awake raises when
 * a badge sprite exists.
 */
using System;
using UnityEngine;

public class FaceStatus : MonoBehaviour
{
    private static readonly DateTime m_UnixEpoch = MyModel.UnixEpoch;

    private bool m_updateBadgeIcon;

    public bool UPDATE_BADGEICON {
        get { return this.m_updateBadgeIcon;}
    }


    public TextMesh m_LabelName;

    [SerializeField]
    private PrefabLocator _levelIconTextLocator;

    /// <summary>
    /// Resolved through the locator on every access.
    /// </summary>
    private EquipmentStatusIconText levelIconText { get { return _levelIconTextLocator.GetInstance<EquipmentStatusIconText>(); } }

    public GaugeController m_GaugeExp;

    public TextMesh m_LabelCrystal;

    public TextMesh m_LabelMoney;


    public TextMesh m_LabelRank;
    public TextMesh m_LabelToNextExp;
    public exSprite m_IconBadge;

    public GameObject m_TimeGorup;
    public TextMesh m_LabelActionRefreshTimeLeft;
    public TextMesh m_LabelAction;
    public GaugeController m_GaugeAction;


    private void Awake() {
        if (m_IconBadge != null) {
            m_IconBadge.gameObject.SetActive(false);
            m_updateBadgeIcon = true;
        }
    }


    private string CalcLeftTime(int refreshAt, int interval)
    {
        int now = LocalCacheManager.I.ServerDate.CurrentUnixTime();
        // Seconds until the next recovery tick: the elapsed time modulo the interval, subtracted
        // from the interval. E.g. an interval of 300 with 130 seconds since refreshAt gives 170,
        // shown as "02:50"; an exact multiple gives the full "05:00". A zero interval throws
        // DivideByZeroException.
        int diff = interval - ((now - refreshAt) % interval);
        int min = diff / 60;
        int sec = diff % 60;
        string time_str = String.Format("{0:00}:{1:00}", min, sec);
        return time_str;
    }

    public void ReflectUserStatus(MyModel mm, MyExtModel myExt)
    {
        this.m_LabelName.text = mm.name;
        this.m_LabelMoney.text = mm.money.ToString();
        this.m_LabelCrystal.text = myExt.gold.ToString();

        this.levelIconText.SetIconIndex(StatusIconIndex.LEVEL);
        this.levelIconText.SetText(mm.lv.ToString());

        this.m_GaugeExp.Reset();

        // The gauge is reset first and filled only when the requirement is positive, so a zero
        // requirement leaves it empty instead of dividing by zero.
        if (mm.requiredExperience > 0)
        {
            this.m_GaugeExp.SetValue((float)mm.experience / (float)mm.requiredExperience);
        }
        if (m_LabelRank != null) {
            this.m_LabelRank.text = string.Empty;
            if (string.IsNullOrEmpty(mm.ratingName) == false) {
                this.m_LabelRank.text = mm.ratingName;
            }
        }

        if (m_LabelToNextExp != null) {
            int left = (mm.requiredExperience - mm.experience);
            this.m_LabelToNextExp.text = left.ToString();
        }
        UpdateStamina(mm);
    }

    public void initIconBadge(MyModel mm, Texture2D iconBadge)
    {
        // An empty badge path hides the badge. A path with a null texture leaves both the badge
        // and the update flag unchanged.
        if (String.IsNullOrEmpty(mm.ratingIconPath))
        {
            this.m_IconBadge.gameObject.SetActive(false);
        }
        else if (iconBadge != null)
        {
            m_IconBadge.gameObject.SetActive(true);

            m_IconBadge.renderer.material.shader = Shader.Find("ex2D/Alpha Blended Custom");
            m_IconBadge.renderer.material.color = Color.white;
            m_IconBadge.renderer.material.mainTexture = iconBadge;
            m_IconBadge.color = Color.white;

            m_IconBadge.width = iconBadge.width;
            m_IconBadge.height = iconBadge.height;
            m_IconBadge.Commit();
            m_IconBadge.renderer.enabled = true;
            m_updateBadgeIcon = false;
        }
    }

    public void UpdateStamina(MyModel mm)
    {
        int actionValue = mm.CurrentAction;
        this.m_LabelAction.text = actionValue.ToString() + "/" + mm.maxAction.ToString();
        // The countdown group shows only while stamina differs from the maximum.
        if (actionValue != mm.maxAction)
        {
            m_TimeGorup.SetActive(true);
            this.m_LabelActionRefreshTimeLeft.text = CalcLeftTime(mm.refActionAt, mm.RecoverySec);
        }
        else
        {
            m_TimeGorup.SetActive(false);
            this.m_LabelActionRefreshTimeLeft.text = string.Empty;
        }

        this.m_GaugeAction.SetValue((float)actionValue / (float)mm.maxAction);
    }
}
