/*
 * Defines a tip as a menu and text pair, and a list wrapper with constructors for no list or a
 * given list.
 */
using System;
using System.Collections.Generic;
using LitJson;

[Serializable]
public class TipsModel
{
    public string menu;
    public string text;
}

[Serializable]
public class TipsListModel : BaseModel<TipsListModel>
{
	public List<TipsModel> tips;	// 未決定項目

	public TipsListModel() { tips = null; }
	public TipsListModel(List<TipsModel> _list)
	{
		tips = _list;
	}
}
