/*
 * Fills a scroll view with one list item per pending request and handles bulk check and query
 * operations over those items. SetRequests clears the view and starts a coroutine that creates the
 * items across several frames, optionally with staggered appear animations. The coroutine then
 * recomputes content size, start position and clipping. CheckAll and GetAllCheckedRequest walk the
 * view's current items, each of which must carry a ListItemFacebookRequest.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class FacebookRequestScrollView : MonoBehaviour {
    [SerializeField]
    private EX2D_ScrollView scrollView = null;

    [SerializeField]
    private ListItemFacebookRequest listItemRequestPrefab;

    // プレハブを読み込む個数の指標
    private const int LOAD_COUNT_THRESHOLD = 20;

    // アニメーションさせる場合の最初のディレイ
    private const float ANIMATION_INITIAL_DELAY = 0.25f;

    // アニメーションさせる場合の間隔
    private const float ANIMATION_INTERVAL = 0.05f;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init() {
        scrollView.Helper.UpdateClipper(false);
    }

    /// <summary>
    /// 親コントローラーをセットする
    /// </summary>
    /// <param name="controller"></param>
    public void SetParentController(EX2D_GUIController controller) {
        scrollView.Panel = controller;
    }

    /// <summary>
    /// リクエスト一覧をセットする
    /// </summary>
    /// <param name="friends">フレンド一覧</param>
    /// <param name="withAnimation">アニメーションをさせる場合true</param>
    public void SetRequests(List<FacebookRequestFriendModel> friends, bool withAnimation) {
        // Clearing happens at once, while the coroutine adds the items later, so the view is
        // briefly empty.
        scrollView.Helper.Clear(true, false);
        StartCoroutine(CreateListItemCoroutine(friends, withAnimation));
    }

    /// <summary>
    /// 配布リストアイテムを生成する新しいコルーチン
    /// </summary>
    /// <param name="friends">フレンドリスト</param>
    /// <param name="withAnimation">アニメーションさせる場合はtrue</param>
    /// <returns>IEnumperator</returns>
    private IEnumerator CreateListItemCoroutine(List<FacebookRequestFriendModel> friends, bool withAnimation) {
        // リストが存在しないならなにもしない
        if (friends == null) {
            // A null list leaves the view cleared and skips the size and clipper updates at the
            // end; an empty list still runs them.
            yield break;
        }

        // 1フレーム待つ。
        yield return null;

        // 表示を構成
        for (int i = 0; i < friends.Count; i++) {
            // フレンドのモデルを取得
            FacebookRequestFriendModel friendModel = friends[i];

            // リストアイテムを作成
            ListItemFacebookRequest listItemRequest = Instantiate(listItemRequestPrefab) as ListItemFacebookRequest;

            // コンテンツをセット
            listItemRequest.SetRequestInfo(friendModel, scrollView.IsScrolling);

            // アイテムを登録
            if (withAnimation) {
                // Delays are staggered by index: item 0 appears at 0.25 s and item 10 at 0.75 s.
                scrollView.Helper.AddItemAnimated(
                    listItemRequest.gameObject,
                    ANIMATION_INITIAL_DELAY + i * ANIMATION_INTERVAL,
                    1000f,
                    true
                    );
            } else {
                scrollView.Helper.AddItem(listItemRequest.gameObject, true);
            }

            // 一定数ごとに処理を抜けさせる
            if (i % LOAD_COUNT_THRESHOLD == 0) {
                // i % 20 == 0 yields after indices 0, 20, 40 and so on, so 45 items take three
                // extra frames, the first right after the first item.
                yield return null;
            }
        }

        // スクロールビュー自体のサイズを再設定
        scrollView.Helper.UpdateScrollContentSize();

        // 開始位置を再設定
        scrollView.Helper.UpdateStartPosition();

        // スクロールの上限を再設定
        scrollView.Helper.UpdateClipper(false);
    }

    /// <summary>
    /// スクロールビューの位置を最初に戻す
    /// </summary>
    public void ResetPosition() {
        scrollView.ResetScrollPos();
    }

    /// <summary>
    /// タッチ処理
    /// </summary>
    /// <param name="inputPosition">入力座標</param>
    /// <param name="deltaPosition">直前の入力からの相対ベクトル</param>
    public void OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition) {
        scrollView.Scroll(inputPosition, deltaPosition);
    }

    /// <summary>
    /// 全て選択か解除を行う
    /// </summary>
    /// <param name="check">trueであれば全選択、falseであれば全解除</param>
    public void CheckAll(bool check) {
        scrollView.Helper.Items.ForEach(delegate(GameObject obj) {
            ListItemFacebookRequest item = obj.GetComponent<ListItemFacebookRequest>();
            item.Check(check);
        });
    }

    /// <summary>
    /// チェックされたリクエストを取得する
    /// </summary>
    /// <returns>チェックされたリクエスト一覧</returns>
    public List<FacebookRequestFriendModel> GetAllCheckedRequest() {
        List<FacebookRequestFriendModel> ret = new List<FacebookRequestFriendModel>();

        scrollView.Helper.Items.ForEach(delegate(GameObject obj) {
            ListItemFacebookRequest item = obj.GetComponent<ListItemFacebookRequest>();
            if (item.IsChecked) {
                ret.Add(item.GetRequestInfo());
            }
        });

        // Models are returned in item order; the list is empty when nothing is checked.
        return ret;
    }
}
