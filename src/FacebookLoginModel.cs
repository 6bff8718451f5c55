/*
 * Sends the Facebook user id to /facebook/login; the response carries the object id used in
 * Facebook requests.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class FacebookLoginModel : FacebookModelBase<FacebookLoginModel> {
  public string objectId;                           //facebookリクエストに設定するobject_id

  public FacebookLoginModel() {}

  public new static void Request(string facebookUserId, Action<FacebookLoginModel> onSucceeded=null, Action<FacebookLoginModel> onFailed=null) {
    var parameters = new Dictionary<string, string>();
    parameters["facebookUserId"] = facebookUserId;
    // Errors are shown in a dialog, which is the base default.
    Request<FacebookLoginModel>("/facebook/login", parameters, onSucceeded, onFailed);
  }
}
