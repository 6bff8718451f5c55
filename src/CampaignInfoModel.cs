using System;

/// <summary>
/// A running campaign: its banner, the page that tells of it, and when it ends (unix time).
/// </summary>
[Serializable]
public class CampaignInfoModel
{
	public string tipsURL;
	public string tipsTitle;
	public ImageInfoModel bannerImageInfo;
	public int campaignEndAt;

	public bool HasExpired(int currentTime)
	{
		return currentTime >= campaignEndAt;
	}
}
