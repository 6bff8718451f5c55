/*
 * Response model carrying only a success flag on top of BaseModel.
 */
using System;

[Serializable]
public class ShopWatchModel : BaseModel<ShopWatchModel> {
	public bool success;
}
