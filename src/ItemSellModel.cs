/// <summary>
/// Carries income and money integers from an item sale response.
/// </summary>
public class ItemSellModel : BaseModel<ItemSellModel>
{
    public int income;
	public int money;
}
