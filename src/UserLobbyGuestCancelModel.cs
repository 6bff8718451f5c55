/*
 * This serializable BaseModel subclass pairs a UserLobby with the owner's character list. The
 * parameterless constructor leaves both null.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class UserLobbyGuestCancelModel : BaseModel<UserLobbyGuestCancelModel>
{
    public UserLobby userLobby;
    public List<CharaModel> ownerCharas;

    public UserLobbyGuestCancelModel() { }

    public UserLobbyGuestCancelModel(UserLobby userLobby, List<CharaModel> ownerCharas)
    {
        this.userLobby = userLobby;
        this.ownerCharas = ownerCharas;
    }
}
