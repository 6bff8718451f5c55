/// <summary>
/// Answer of "/gold/canpurchase": only whether the purchase may go on (the common error part).
/// </summary>
[System.Serializable]
public class CanPurchaseModel : BaseModel<CanPurchaseModel>
{
}
