public enum SkillType
{
	/// <summary>
	/// Sling is 0 and is therefore the default skill type.
	/// </summary>
	Sling,		//スリング
	Passive,	//パッシブ
	Link,		//リンク
}
