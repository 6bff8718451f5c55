/*
 * This serializable BaseModel subclass groups owner and guest character lists with their
 * UserLobby. The empty constructor leaves all three null, and the other stores the given
 * references as they are.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class UserLobbyCharasModel : BaseModel<UserLobbyCharasModel>
{
    public List<CharaModel> ownerCharas;
    public List<CharaModel> guestCharas;
    public UserLobby userLobby;

    public UserLobbyCharasModel() {}

    public UserLobbyCharasModel(List<CharaModel> ownerCharas, List<CharaModel> guestCharas, UserLobby userLobby)
    {
        this.ownerCharas = ownerCharas;
        this.guestCharas = guestCharas;
        this.userLobby = userLobby;
    }
}
