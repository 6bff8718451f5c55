/*
 * These are serializable home data classes. UserHomeModel extends BaseModel<UserHomeModel> and
 * holds counts, the player's MyModel and MyExtModel, a character list, banner values and nested
 * CoopInvite, ButtonBanner and TicketInfo objects. The short-named fields are the stored data, and
 * the longer-named properties only read or write them. Serializers that work on fields therefore
 * see only the short names.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class UserHomeModel : BaseModel<UserHomeModel>
{
	public int count;
	public int mcount;
	public int ncount;
    public int facebookRequestCount;
	public int tutorialFlag;
	public MyModel my;
	public MyExtModel myExt;
	public List<CharaModel> charas;
	public string bannerPath;
	public int linkType;
    public bool canMultiPlay;
	public int bannerExpire;
    public CampaignInfoModel campaignInfo;
    public int bn;
    public CoopInvite coopInvite;
    public List<ButtonBanner> btnBnrs;
    public TicketInfo ticket;

	/// <summary>
	/// presentCount, messageCount and newsCount are read-only views of count, mcount and ncount
	/// respectively.
	/// </summary>
	public int presentCount
	{
		get
		{
			return count;
		}
	}
	
	public int messageCount
	{
		get
		{
			return mcount;
		}
	}
	
	public int newsCount
	{
		get
		{
			return ncount;
		}
	}

	/// <summary>
	/// bannerNewsId is the only settable accessor in UserHomeModel and writes straight to bn.
	/// </summary>
	public int bannerNewsId
	{ 
		get
		{
			return bn;
		}

		set
		{
			bn = value;
		}
	}

    /// <summary>
    /// The raw int is cast to HomeBannerLinkType with no range check, so a number outside the enum
    /// still yields a value of that type.
    /// </summary>
    public HomeBannerLinkType bannerLinkType
    {
        get
        {
            return (HomeBannerLinkType)linkType;
        }
    }
}

[Serializable]
public class CoopInvite
{
    public string lobbyToken;
    public string name;
    public int requiredTicket;
    public int ticket;
    /// <summary>
    /// This is true only when ticket equals exactly 1; 0, 2 or any other number gives false.
    /// </summary>
    public bool isTicket
    {
        get
        {
            return ticket == 1;
        }
    }
}

[Serializable]
public class ButtonBanner
{
    public string key;
    public string texPath;
    public int texVer;
    public float sc;
    public float x;
    public float y;
    public float z;
    /// <summary>
    /// A new Vector3 is built from x, y and z on each read, so changing the returned vector leaves
    /// the fields untouched.
    /// </summary>
    public UnityEngine.Vector3 ofs
    {
        get
        {
            return new UnityEngine.Vector3(x, y, z);
        }
    }
}

[Serializable]
public class TicketInfo
{
    public int crtc;
    /// <summary>
    /// Until data overwrites them, aaii starts empty, aaiv starts at 1 and aais starts at -1.
    /// </summary>
    public string aaii = string.Empty;
    public int aaiv = 1;
    public int aais = -1;
    /// <summary>
    /// rtd defaults to a rich-text template with color and size tags around one {0} placeholder for
    /// string.Format.
    /// </summary>
    public string rtd = "<color=yellow><size=14>12:00と19:00{0}</size></color>";


    public string anotherActionIconImage
    {
        get
        {
            return this.aaii;
        }

        set
        {
            this.aaii = value;
        }
    }


    public int anotherActionIconVersion
    {
        get
        {
            return this.aaiv;
        }

        set
        {
            this.aaiv = value;
        }
    }


    public int anotherActionIconScale
    {
        get
        {
            return this.aais;
        }

        set
        {
            this.aais = value;
        }
    }


    public string recoverTicketDateTime
    {
        get
        {
            return this.rtd;
        }

        set
        {
            this.rtd = value;
        }
    }


    public int canRecoverTicketCount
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
}
