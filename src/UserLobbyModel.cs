/*
 * Serializable BaseModel subclass wrapping a single UserLobby record.
 */
using System;

[Serializable]
public class UserLobbyModel : BaseModel<UserLobbyModel>
{
    public UserLobby userLobby;
}
