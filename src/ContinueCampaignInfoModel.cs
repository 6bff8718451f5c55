using System;

[Serializable]
public class ContinueCampaignInfoModel
{
}
