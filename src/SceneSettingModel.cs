/// <summary>
/// Plain holder for scene transition settings: the next panel, a talk number with its asset bundle
/// version, a reward, the previous quest and the panel display type. It has no logic, and every
/// field starts at its type default: null references, zero ints and zero-valued enums.
/// </summary>
public class SceneSettingModel
{
	private SCENE_PANEL_NAME m_NextPanel;
	private int m_TalkNo;
	private int m_TalkAssetBundleVersion;
    private RewardModel m_Reward;
    private string m_PreviousQuest;
    private DISP_PANEL_TYPE m_DispPanel;

    public SCENE_PANEL_NAME NextPanel
	{
		get { return m_NextPanel; }
		set { m_NextPanel = value; }
	}
	public int TalkNo
	{
		get { return m_TalkNo; }
		set { m_TalkNo = value; }
	}
	public int TalkAssetBundleVersion
	{
		get { return m_TalkAssetBundleVersion; }
		set { m_TalkAssetBundleVersion = value; }
	}
    public RewardModel Reward
	{
		get { return m_Reward; }
		set { m_Reward = value; }
	}
	public string PreviousQuest
	{
		get { return m_PreviousQuest; }
		set { m_PreviousQuest = value; }
	}
    public DISP_PANEL_TYPE DispPanel
    {
        get { return m_DispPanel; }
        set { m_DispPanel = value; }
    }
}
