/// <summary>
/// FriendModel.followStatus: 0 not followed, 1 followed one way, 2 mutual.
/// </summary>
public enum FOLLOW_STATUS
{
    NONE_FOLLOW = 0,
    SINGLE_FOLLOW = 1,
    RERATION_FOLLOW = 2,
}
