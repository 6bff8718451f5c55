/*
 * Serializable BaseModel subclass holding a list of UserLobby records in lobbies.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class UserLobbyListModel : BaseModel<UserLobbyListModel>
{
    public List<UserLobby> lobbies;
}
