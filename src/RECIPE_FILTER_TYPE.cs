public enum RECIPE_FILTER_TYPE
{
    ALL,
    //素材はあるけど作れない
    COMPLETED,
    //未完成
    UNCOMPETE,
    /// <summary>
    /// MAX is 3, the number of filters; keep it last when adding.
    /// </summary>
    MAX,
}
