/*
 * Posts request ids and sender ids, passed in as ready-made strings, to /facebook/request.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class FacebookRequestModel : FacebookModelBase<FacebookRequestModel> {
  public FacebookRequestModel() {}

  public new static void Request(string requestIds, string senderIds, Action<FacebookRequestModel> onSucceeded=null, Action<FacebookRequestModel> onFailed=null) {
    var parameters = new Dictionary<string, string>();
    parameters["requestIds"] = requestIds;
    parameters["senderIds"] = senderIds;
    // Errors skip the dialog and reach onFailed directly.
    Request<FacebookRequestModel>("/facebook/request", parameters, onSucceeded, onFailed, false);
  }
}
