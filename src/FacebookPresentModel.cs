/*
 * Sends presents to the given Facebook users under one request object id, through
 * /facebook/present.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class FacebookPresentModel : FacebookModelBase<FacebookPresentModel> {
  public FacebookPresentModel() {}

  public new static void Request(List<string> facebookUserIds, string requestObjectId, Action<FacebookPresentModel> onSucceeded=null, Action<FacebookPresentModel> onFailed=null) {
    // Logs both inputs before sending; a null id list throws here.
    Debug.Log("[FacebookPresentModel] facebookUserIds:"+string.Join(",", facebookUserIds.ToArray()));
    Debug.Log("[FacebookPresentModel] requestObjectId:"+requestObjectId);

    var parameters = new Dictionary<string, string>();
    parameters["facebookUserIds"] = string.Join(",", facebookUserIds.ToArray());
    parameters["requestObjectId"] = requestObjectId;
    // Uses the base default, so errors show a dialog.
    Request<FacebookPresentModel>("/facebook/present", parameters, onSucceeded, onFailed);
  }
}
