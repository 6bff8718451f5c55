/*
 * Posts an empty request to /facebook/logout; by the base default, errors show a dialog before
 * onFailed runs.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class FacebookLogoutModel : FacebookModelBase<FacebookLogoutModel> {
  public FacebookLogoutModel() {}

  public new static void Request(Action<FacebookLogoutModel> onSucceeded=null, Action<FacebookLogoutModel> onFailed=null) {
    var parameters = new Dictionary<string, string>();
    Request<FacebookLogoutModel>("/facebook/logout", parameters, onSucceeded, onFailed);
  }
}
