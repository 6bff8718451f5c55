using System.Collections.Generic;

/// <summary>
/// Keeps the user's data from the last answers of the server (login, my, charas, equipments,
/// items, ...) so that screens read it without asking again, and the values the login hands on.
/// </summary>
public class LocalCacheManager : Singleton<LocalCacheManager>
{
	public LocalCache<UserMyModel> My = new LocalCache<UserMyModel>("/user/my");
	public LocalCache<UserMyExtModel> MyExt = new LocalCache<UserMyExtModel>("/user/myext");
	public LocalCache<CharaModels> UserChara = new LocalCache<CharaModels>("/chara/list");
	public LocalCache<EquipmentsModel> Equipments = new LocalCache<EquipmentsModel>("/equipment/list");
	public LocalCache<ItemModels> Items = new LocalCache<ItemModels>("/item/list");
	public LocalCache<ConsumableModels> Consumables = new LocalCache<ConsumableModels>(null);
	public LocalCache<TipsListModel> Tips = new LocalCache<TipsListModel>(null);
	public LocalCache<UserSettingModel> UserSettings = new LocalCache<UserSettingModel>("/usersetting/my");
	public LocalCache<UserHomeModel> UserHome = new LocalCache<UserHomeModel>("/user/home");
	public LocalCache<RecipeModels> Recipes = new LocalCache<RecipeModels>("/recipe/list");
	public LocalCache<ElementModels> Elements = new LocalCache<ElementModels>("/element/list");
	public LocalCache<ElementCategoryModels> ElementCategories = new LocalCache<ElementCategoryModels>("/element/categorylist");

	public ItemModel EquipmentGenderChangeItem;
	public Language Language;
	public Locale Locale;
	public int TutorialFlag;
	public CampaignInfoModel CampaignInfo;
	public int FaceId;
	public TicketInfo Ticket;
	public ServerDateModel ServerDate;

	private Dictionary<string, System.Action> m_Clears;

	protected override void Initialize()
	{
		DontDestroyOnLoad(gameObject);
	}

	private Dictionary<string, System.Action> Clears
	{
		get
		{
			if (m_Clears == null)
			{
				m_Clears = new Dictionary<string, System.Action> {
					{ "My", My.Clear }, { "MyExt", MyExt.Clear }, { "UserChara", UserChara.Clear },
					{ "Equipments", Equipments.Clear }, { "Items", Items.Clear }, { "Consumables", Consumables.Clear },
					{ "Tips", Tips.Clear }, { "UserSettings", UserSettings.Clear }, { "UserHome", UserHome.Clear },
					{ "Recipes", Recipes.Clear }, { "Elements", Elements.Clear }, { "ElementCategories", ElementCategories.Clear },
				};
			}
			return m_Clears;
		}
	}

	/// <summary>
	/// Drops one cache by its name here ("My", "Items", ...), as the server's clearCache list
	/// names them.
	/// </summary>
	public void ClearCache(string name)
	{
		System.Action clear;
		if (Clears.TryGetValue(name, out clear)) clear();
	}

	public void ClearAllCaches()
	{
		foreach (System.Action clear in Clears.Values) clear();
	}
}
