/*
 * This is a serializable player profile: UserMyModel wraps a MyModel and campaign info. MyModel
 * stores raw values such as action, refActionAt and recoveryMin. CurrentAction rebuilds the
 * present action count from those fields and the clock in LocalCacheManager, capped at maxAction.
 * GetLanguage and GetLocale map text codes to enums and fall back to English.
 */
using System;

[Serializable]
public class UserMyModel : BaseModel<UserMyModel>
{
	public MyModel my;
    public CampaignInfoModel campaignInfo;

    public UserMyModel(MyModel my)
    {
        this.my = my;
    }

    public UserMyModel()
    {
    }
}

[Serializable]
public class MyModel
{
	/// <summary>
	/// m_UnixEpoch holds the Unix epoch as a UTC DateTime and is read through the static UnixEpoch
	/// property.
	/// </summary>
	private static readonly DateTime m_UnixEpoch = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    public static readonly int TICKET_MAX_RECOVER_NUM = 10;

	public int id;
	public string name;
	public int lv;
	public int experience;
	public int action;
	public int maxAction;
	public int refActionAt;
	public int boxCount;
	public int ticketNum;
	public int maxTicket;
	public int refTicketAt;
	public int requiredExperience;
	public int money;
	public int friendPoint;
    public int duelPoint;
	public int maxFollowCnt;
	public int maxFollowerCnt;
	public string appeal;
    public string language;
    public string locale;
	public int updatingLastPlayInterval;
	public int recoveryMin;
	public int maxCost;
	public string ratingName;
	public string ratingIconPath;
	public int ratingIconVersion;
    public int crtc;

    /// <summary>
    /// canRecoverTicketCnt reads and writes crtc directly.
    /// </summary>
    public int canRecoverTicketCnt
    {
        get
        {
            return this.crtc;
        }
        set
        {
            this.crtc = value;
        }
    }

    /// <summary>
    /// Only "ja" maps to JA. "en", null, an empty string and any other code all give EN.
    /// </summary>
    public Language GetLanguage()
    {
        switch (language)
        {
            case "ja": return Language.JA;
            case "en": return Language.EN;
        }
        return Language.EN;
    }

    /// <summary>
    /// Locale uses the same rule: anything other than "ja" yields Locale.EN.
    /// </summary>
    public Locale GetLocale()
    {
        switch (locale)
        {
            case "ja": return Locale.JA;
            case "en": return Locale.EN;
        }
        return Locale.EN;
    }

	public int CurrentAction
	{
		get
		{
			int tempAction = action;

			// refActionAt と現在の時刻からの経過時間
			int currentTime = LocalCacheManager.I.ServerDate.CurrentUnixTime();
			// This is the time passed since refActionAt, taken in the same units that
			// CurrentUnixTime returns.
			int timeElapsedFromLastActionRef = currentTime - refActionAt;

			// Integer division adds only completed recovery periods. With recoveryMin 5
			// (RecoverySec 300), action 3 and 650 elapsed, 650/300 is 2, so tempAction becomes 5.
			// A recoveryMin of 0 makes this an integer division by zero, which throws.
			tempAction += timeElapsedFromLastActionRef / RecoverySec;

			// The result is capped at maxAction. For example, maxAction 4 with tempAction 5
			// returns 4, while smaller values are returned unchanged.
			if (maxAction <= tempAction)
			{
				return maxAction;
			}

			return tempAction;
		}
	}

	/// <summary>
	/// This converts minutes to seconds, so recoveryMin 5 gives 300.
	/// </summary>
	public int RecoverySec
	{
		get
		{
			return recoveryMin * 60;
		}
	}

	public static DateTime UnixEpoch
	{
		get
		{
			return m_UnixEpoch;
		}
	}
}
