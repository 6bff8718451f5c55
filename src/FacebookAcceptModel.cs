/*
 * Accepts received Facebook requests and presents by posting both id lists, comma-joined, to
 * /facebook/accept.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class FacebookAcceptModel : FacebookModelBase<FacebookAcceptModel> {
  /// <summary>
  /// requestIdsとpresentIdsはどちらも本体には含まれない
  /// </summary>
  public List<string> requestIds;
  public List<string> presentIds;

  public FacebookAcceptModel() {}

  public new static void Request(List<string> requestIds, List<string> presentIds, Action<FacebookAcceptModel> onSucceeded=null, Action<FacebookAcceptModel> onFailed=null) {
    var parameters = new Dictionary<string, string>();
    // Empty lists become empty strings; null lists throw here before any request is made.
    parameters["requestIds"] = string.Join(",", requestIds.ToArray());
    parameters["presentIds"] = string.Join(",", presentIds.ToArray());
    // Errors are shown in a dialog before onFailed runs, because the last argument is true.
    Request<FacebookAcceptModel>("/facebook/accept", parameters,
      (FacebookAcceptModel result) => {
        // myext のキャッシュをクリアする
        // フレンドでのスタミナ回復のためのリクエストを受け取りの場合、この後にmyextを取得するためここで処理をしておく。
        // キャッシュをクリアしないと、myextは更新されない。
        Singleton<LocalCacheManager>.I.ClearCache("My");

        if (onSucceeded != null) {
          onSucceeded.Invoke(result);
        }
      },
      onFailed, true);
  }
}
