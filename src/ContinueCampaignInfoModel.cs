using System;

/// <summary>
/// The continue campaign of a battle: what a continue costs, how many are free, its banner and
/// page.
/// </summary>
[Serializable]
public class ContinueCampaignInfoModel
{
	public int cost;
	public int freeCount;
	public ImageInfoModel bannerImageInfo;
	public string tipsURL;
}
