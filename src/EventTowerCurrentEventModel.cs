/// <summary>
/// Holds the id, end time and entry button asset of the tower event now being held, with read-only
/// accessors.
/// </summary>
public class EventTowerCurrentEventModel : BaseModel<EventTowerCurrentEventModel> {
  public int eventId; // イベントID ※現在ホールド中のイベントが無いときは 0 が設定される
  public int eventEndAt; // 現在ホールド中のイベントの終了日時 ※現在ホールド中のイベントが無いときは 0 が設定される
  public string ebabp; // EventTowerListで返されたイベント入口のアセットバンドル
  public int ebabv; // 〃のバージョン

  public EventTowerCurrentEventModel() {
  }

  public int EventId{ get {return this.eventId;} }
  public int EventEndAt{ get {return this.eventEndAt;} }
  public string EventButtonAssetBundlePath{ get {return this.ebabp;} }
  public int EventButtonAssetBundleVersion{ get {return this.ebabv;} }

  //現在イベントあり
  public bool IsHeld {
    get {
      // The event counts as held only when an end time is set and server time is still before it;
      // an end time of 0 fails the first test.
      return EventEndAt > 0 && Singleton<LocalCacheManager>.I.ServerDate.CurrentUnixTime() < EventEndAt;
    }
  }
}
