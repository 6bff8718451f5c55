public enum RECIEPE_CATEGORY
{
	UNKNOWN = 0,
	NORMAL = 1, // 通常
	SPECIAL = 2, // トクシュ
	MULTI = 3, // マルチ
	/// <summary>
	/// MAX is 4, one past the last category; keep it last.
	/// </summary>
	MAX = 4,
}
