/*
 * An empty serializable BaseModel<UserLastloginModel> subclass that adds no fields or members.
 */
using System;

[Serializable]
public class UserLastloginModel : BaseModel<UserLastloginModel>
{

}
