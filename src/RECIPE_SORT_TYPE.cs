/// <summary>
/// Recipe sort orders from NONE 0; MAX is 3, after OLDER.
/// </summary>
public enum RECIPE_SORT_TYPE
{
    NONE,
    CATEGORY,
    //レシピ登録の古い順かな
    OLDER,
    MAX,
}
