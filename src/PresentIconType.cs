//プレゼントアイコンの種類
//リストの並び順とマルチプレイ時優先度に使用する
public enum PresentIconType
{
    /// <summary>
    /// Declaration order is the sort key, so inserting a member reorders lists and priorities.
    /// </summary>
    COMMON,
    GEM,
	COIN,
    MATE,
}
