/*
 * One Facebook request record, with helpers for its type and its full request id.
 */
using System;

[System.Serializable]
public class FacebookRequestDataModel {
  public int id;                      // ゲーム内ユーザーID
  public string fromFacebookUserId;   // リクエストを送信したユーザのFBユーザID
  public string toFacebookUserId;     // リクエストを受信したユーザのFBユーザID
  public string requestObjectId;      // FBのリクエストオブジェクトID
  public int stamina;
  public int type;

  public FacebookRequestDataModel() {}

  public FacebookRequestDataType GetRequestDataType() {
    FacebookRequestDataType dataType = FacebookRequestDataType.UNKNOWN;
    // A type value outside FacebookRequestDataType yields UNKNOWN instead of an undefined enum
    // value.
    if (Enum.IsDefined(typeof(FacebookRequestDataType), type)) {
      dataType = (FacebookRequestDataType)type;
    }
    return dataType;
  }

  public string GetFullRequestId() {
    // Object id "1" and recipient "2" give "1_2".
    return requestObjectId + "_" + toFacebookUserId;
  }
}
