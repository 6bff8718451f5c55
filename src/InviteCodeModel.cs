/*
 * Invite code response: the code and a result string.
 */
using System;

[System.Serializable]
public class InviteCodeModel : BaseModel<InviteCodeModel> {
  public string code;				//招待コード
  public string result;			//結果
}
