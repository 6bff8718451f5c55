/*
 * Aggregates everything a login response supplies into one serializable object: the user's
 * records, owned characters, equipment, items and consumables, bonus and campaign data, rate
 * tables and asset-bundle instructions.
 */
using System;
using System.Collections.Generic;
using LitJson;

[Serializable]
public class LoginModel : BaseModel<LoginModel>
{
    public MyModel my;
	public MyExtModel myext;
    public List<CharaModel> charas;
    public List<EquipmentModel> equipments;
    public List<ItemModel> items;
    public List<ConsumableModel> consumables;
    public List<TipsModel> tips;
    public int parameterIndexVersion;
    public LoginBonusModel loginBonus;
    public bool recommendUpdate;
    public int tutorialFlag;
    public List<AssetBundleModel> downloadAssetList;
    public List<int> synergyRate;
    public List<AchievementModel> achievements;
    public SettingModel setting;
    public CampaignInfoModel campaignInfo;
    public List<CompoRateModel> compoRates;
    public List<SynergyCombinationModel> synergyCombinations;
    public BladeAttackRateModel bladeAttackRate;
    /// <summary>
    /// The short-named fields hold the data; each paired property below only returns its field
    /// unchanged under a readable name.
    /// </summary>
    public ItemModel egci;
    public ItemModel equipmentGenderChangeItem { get { return egci; } }
    public bool abfcall;
    public bool AssetBundleForceClearAll { get { return abfcall; } }
    /// <summary>
    /// Directory and file paths are kept in separate lists, alongside the abfcall flag.
    /// </summary>
    public List<string> abfcDPaths;
    public List<string> AssetBundleForceClearDirectoryPaths { get { return abfcDPaths; } }
    public List<string> abfcFPaths;
    public List<string> AssetBundleForceClearFilePaths { get { return abfcFPaths; } }
    public int faceId;
    public int sabv;
    public List<LoadingTipsWindow.MessageList> loadTips;
    public List<LoadingTipsWindow.MessageList> LoadTipMessageList { get { return loadTips; } }
    public TicketInfo ticket;
}
