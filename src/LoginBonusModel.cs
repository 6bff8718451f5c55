/*
 * Defines the data returned for login bonuses: a lap-and-day record with its current rewards, a
 * variant with present lists, assets and a preview, and the per-reward record.
 * LoginBonusRewardModel exposes some of its fields through read-only properties for
 * ILoginBonusData.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LoginBonusModel : BaseModel<LoginBonusModel>
{
    public int lap;
    public int day;
    public int totalDays;
    public List<LoginBonusRewardModel> currentLoginBonus;
    public AchievementModel achievement;
}

[Serializable]
public class ENLoginBonusModel : BaseModel<ENLoginBonusModel>
{
    public int day;
    public List<PresentModel> loginBonusList;
    public string[] asset;
    public List<PresentModel> distributed;
    public ENLoginBonusPreview preview;
    public int nextReward;
    public int sd;
}

public class ENLoginBonusPreview
{
    public int newsId;
    public string specialLoginBonusButtonImage;
    public int startTime;
}

/// <summary>
/// Only id, rarity, name, model and modelVersion get properties; type, count, position and material
/// are read as plain fields.
/// </summary>
[Serializable]
public class LoginBonusRewardModel : ILoginBonusData
{
    public string type;
    public int count;

    public int id;
    public int Id
    {
        get { return id; }
    }

    public int rarity;
    public int Rarity
    {
        get { return rarity; }
    }

    public int position;
    public int material;
    public string name;
    public string Name
    {
        get { return name; }
    }

    public string model;
    public string ModelName
    {
        get { return model; }
    }

    public int modelVersion;
    public int ModelVersion
    {
        get { return modelVersion; }
    }
}
