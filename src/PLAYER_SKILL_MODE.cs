public enum PLAYER_SKILL_MODE
{
    /// <summary>
    /// NONE is 0, so an unset skill mode means no skill is active.
    /// </summary>
    NONE,           // スキルなし
    SLING_SKILL,    // スリングスキル
    ALL_SLING_SKILL,// オールスリングスキル
}
