/// <summary>
/// Where the home screen's banner leads, as the server's linkType number says.
/// </summary>
public enum HomeBannerLinkType
{
	NONE,
	GACHA,
	SHOP,
	MULTIQUEST,
	EVENTQUEST,
	EVENTTOWER,
}
