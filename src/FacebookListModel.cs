/*
 * Fetches one page of Facebook requests from friends and exposes the sender ids as a single
 * string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class FacebookListModel : FacebookModelBase<FacebookListModel> {
  public List<FacebookRequestDataModel> requests; // フレンドからのリクエスト
  public int page;                    // 現ページ
  public int pages;                   // 総ページ数

  public List<FacebookRequestFriendModel> friends;    // 上記のリクエスト情報にFacebook情報を付加したもの

  public FacebookListModel() {}

  public static new void Request(int page, Action<FacebookListModel> onSucceeded= null, Action<FacebookListModel> onFailed = null) {
    var parameters = new Dictionary<string, string>();
    parameters["page"] = page.ToString();
    // Errors skip the dialog and go straight to onFailed.
    Request<FacebookListModel>("/facebook/list", parameters, onSucceeded, onFailed, false);
  }

  /// <summary>
  /// リクエストを送信してきた人のユーザID一覧を","区切りで返す
  /// </summary>
  public string UserIds {
    get {
      // Requests from "a" and "b" give "a,b"; requests must be non-null.
      var ids = requests.ConvertAll<string> ((FacebookRequestDataModel req) => {
        return req.fromFacebookUserId;
      });
      return string.Join(",", ids.ToArray());
    }
  }

  public static FacebookListModel LoginError {
    get {
      // Builds a new model carrying an error on each call, for use when Facebook login fails.
      return new FacebookListModel () {
        error = new List<string> { "999200", "Facebook Login Failed." }
      };
    }
  }
}
