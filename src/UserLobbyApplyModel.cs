/// <summary>
/// BaseModel subclass that wraps a single UserLobby in its userLobby field.
/// </summary>
public class UserLobbyApplyModel : BaseModel<UserLobbyApplyModel>
{
    public UserLobby userLobby;
}
