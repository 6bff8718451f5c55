/// <summary>
/// Filter and sort choices for items; ALL and NONE are each zero.
/// </summary>
public enum ITEM_FILTER_TYPE
{
    ALL
}
public enum ITEM_SORT_TYPE
{
    NONE,
    RARITY,
}
