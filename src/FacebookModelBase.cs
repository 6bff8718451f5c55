/*
 * Shared request wrapper for the Facebook models: it calls HTTPRequest2 and routes each result to
 * onSucceeded or onFailed, both of which are optional.
 */
using System;
using System.Collections.Generic;

public class FacebookModelBase<T> : BaseModel<T> where T : BaseModel<T> {
  public FacebookModelBase() {}

  protected new static void Request<S>(string apiString, Dictionary<string, string> parameters, Action<S> onSucceeded, Action<S> onFailed, bool needShowError=true) where S : BaseModel<S>, new() {
    Singleton<HTTPRequest2>.I.RequestAPI<S>(apiString,
      parameters,
      (S result) => {
        parameters = new Dictionary<string, string>();
        // IsError decides the branch, so a success never reaches onFailed.
        if (!result.IsError()) {
          if (onSucceeded != null) {
            onSucceeded.Invoke(result);
          }
        }
        else {
          // With needShowError, onFailed waits until the error dialog reports back; without it,
          // onFailed runs at once.
          if (needShowError) {
            Dialog.ErrorDialog(result, (ErrorCode error) => {
              if (onFailed != null) {
                onFailed.Invoke(result);
              }
            });
          }
          else {
            if (onFailed != null) {
              onFailed.Invoke(result);
            }
          }
        }
      }, null, false);
  }
}
