//キー入力などで移動する行動タイプ
public enum PageActionType
{
	/// <summary>
	/// None is -1, so a default-initialized value is Up, not None.
	/// </summary>
	None = -1,
	Up,			//上に移動する
	Down,		//下に移動する
	Min,		//一番上に移動する
	Max,		//一番下に移動する
}
