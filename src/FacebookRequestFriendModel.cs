/// <summary>
/// Extends a request record with the friend's message and picture URL. The copy constructor takes
/// the six base fields from a request record and leaves message and pictureUrl null for the caller
/// to fill.
/// </summary>
public class FacebookRequestFriendModel : FacebookRequestDataModel {
  public string message;        // フレンドからのメッセージ
  public string pictureUrl;     // 画像URL

  public FacebookRequestFriendModel() {}

  /// <summary>
  /// source からコピー
  /// </summary>
  public FacebookRequestFriendModel(FacebookRequestDataModel source) {
    id = source.id;                     // ゲーム内ユーザーID
    fromFacebookUserId = source.fromFacebookUserId;     // リクエストを送信したユーザのFBユーザID
    toFacebookUserId = source.toFacebookUserId;       // リクエストを受信したユーザのFBユーザID
    requestObjectId = source.requestObjectId;       // FBのリクエストオブジェクトID
    stamina = source.stamina;             // クエストの種類 1=スタミナ、2=石
    type = source.type;                 // １ならスタミナリクエスト、2ならエナジードリンクリクエスト
  }
}
