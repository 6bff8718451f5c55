/*
 * Carries a result and body text with gold, mate, money and count values, an item and an equipment
 * list.
 */
using System.Collections.Generic;

public class MessageResponseModel : BaseModel<MessageResponseModel>
{
    public string result;
    public string body;
	public int gold;
	public int mate;
	public int money;
    public int count;
    public ItemModel item;
    public List<EquipmentModel> quipments;
}
