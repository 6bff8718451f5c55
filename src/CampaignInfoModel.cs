using System;

[Serializable]
public class CampaignInfoModel
{
}
