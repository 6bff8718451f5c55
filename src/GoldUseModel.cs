/*
 * Response after spending gold: updated player data and myext data.
 */
using System;

[System.Serializable]
public class GoldUseModel : BaseModel<GoldUseModel> {
	public MyModel my;						//自身のデータ
	public MyExtModel myext;						//ミニマム追加分
}
