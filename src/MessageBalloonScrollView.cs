/*
 * Builds a scrolling list of message balloons and keeps the background sprites sized to the scroll
 * view. Init stores the viewer's user id and sizes the backgrounds. ResizeViews also runs whenever
 * the scroll view reports a transform change. SetMessages cancels any fill still in progress,
 * clears the list and starts a coroutine that creates one balloon per message, a few per frame,
 * then recomputes content size, start position and collider. The stored user id decides which
 * balloons count as the viewer's own, so Init should run before SetMessages.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// メッセージのスクロールビューを管理するComponent。
/// </summary>

public class MessageBalloonScrollView : MonoBehaviour {

	/// <summary>
	/// The fill coroutine yields a frame whenever the index is a multiple of this (after items 0,
	/// 5, 10 and so on), which spreads instantiation over several frames.
	/// </summary>
	private const int LOAD_COUNT_THRESHOLD = 5;
	private const float ANIMATION_INITIAL_DELAY = 0.25f;	// アニメーションの開始間隔。
	private const float ANIMATION_INTERVAL = 0.05f;	// バルーンを引っ込めるアニメーションの間隔。
	private const float defaultBgWidth = 432.0f;	// eventStatusScrollView.png の大きさは 432 x 296 です。
	/// <summary>
	/// Added on each side of the scroll view size, so a 400 x 280 view gives a 408 x 288
	/// background.
	/// </summary>
	private const float borderWidth = 4.0f;

	// メッセージバルーン表示エリアの高さに、上に追加分で表示させるバルーンの高さを足した高さの背景画像の上に
	// 表示させるテキストエリアの高さは display.psd 上の設定値が変わったときに modify する必要があります。
	private const float textAreaHeight = 86f;


	[SerializeField] EX2D_ScrollView scrollView = null;
	[SerializeField] exSpriteBorder backgroundBorder = null;	// バルーン表示背景画像。
	[SerializeField] exSpriteBorder textAreaBackgroundBorder = null; // バルーン表示背景上にテキスト表示するエリアの背景（白色背景グレーボーダー）画像
	[SerializeField] exSprite[] backgroundSprites = null;
	[SerializeField] ListItemMessageBalloon listItemMessageBalloonPrefab = null;

	private int myUserId = 0;

	#region Unity lifecycle methods

	void Start() {
		// Removing the handler before adding it keeps a single subscription if the handler was
		// already attached.
		scrollView.ScrollViewTransformModified -= ResizeViews;
		scrollView.ScrollViewTransformModified += ResizeViews;
	}

	#endregion


	public void Init( int myUserId ){
		this.myUserId 		= myUserId;

		// Sizes the backgrounds at once instead of waiting for the first transform-change event.
		ResizeViews( scrollView );

	}

	#region scrollView

	/// <summary>
	/// The parameter s is not read; the method always works on the serialized scrollView, and the
	/// parameter lets it serve as the event handler.
	/// </summary>
	public void ResizeViews(EX2D_ScrollView s) {

		scrollView.Helper.UpdateClipper(false);

		float bgWidth, bgHeight;

		bgWidth = scrollView.ScrollViewSize.x + borderWidth * 2;
		bgHeight = scrollView.ScrollViewSize.y + borderWidth * 2;

		// Width and height are divided by the sprite's own scale so the rendered size matches:
		// with scale.x 2 and bgWidth 408, width becomes 204.
		if(backgroundBorder != null) {
			// スクロールビューと背景画像のサイズをあわせます。
			backgroundBorder.width = bgWidth / backgroundBorder.scale.x;
			backgroundBorder.height = bgHeight / backgroundBorder.scale.y;
			backgroundBorder.Commit();

			var localPos = backgroundBorder.transform.localPosition;
			// Only y is taken from the scroll view, so the background lines up vertically with it
			// and keeps its own x and z.
			backgroundBorder.transform.localPosition = new Vector3( localPos.x, scrollView.transform.localPosition.y, localPos.z );
		}

		if( textAreaBackgroundBorder != null ){
			textAreaBackgroundBorder.width = bgWidth / textAreaBackgroundBorder.scale.x;
			textAreaBackgroundBorder.Commit();

			var localPos = backgroundBorder.transform.localPosition;

			// Moves up by half the background height, then down by half of textAreaHeight (43), so
			// a sprite centred on its position sits flush against the background's top edge.
			textAreaBackgroundBorder.transform.localPosition = new Vector3( localPos.x, scrollView.transform.localPosition.y + bgHeight / 2 - textAreaHeight/2, localPos.z );
		}

		//	Texture(sprite) scaling and position adjusting...
		foreach( var obj in backgroundSprites ){
			// These sprites take the full background size with no scale compensation.
			obj.width = bgWidth;
			obj.height = bgHeight;
			obj.Commit();
		}
	}

	public void UpdateClipper() {
		scrollView.Helper.UpdateClipper(true);
	}
	#endregion

	// UIController という型が参照できない状況なので、EX2D_GUIController で代用しています。
	public void SetParentController(EX2D_GUIController controller) {
		scrollView.Panel = controller;
	}

	public void SetMessages(List<MessageModel> messageModels, bool withAnimation) {

		// Stops any fill still running from an earlier call, so two coroutines never add to the
		// same list; Clear then removes the balloons that were already added.
		StopAllCoroutines();
		scrollView.Helper.Clear(true, false);
		StartCoroutine(SetMessagesImpl(messageModels, withAnimation));

		// Taken from the input list, so the value is known before the coroutine has added any
		// balloon.
		bool noMessage = (messageModels.Count == 0);
		ShowNoItemMessageTexts(noMessage);
	}

	public bool IsScroll(){
		return scrollView.IsScrolling();
	}

	// MessageModel のリストを渡して EventMessageBalloons を表示する。
	// List に MesageModel を追加すれば文字列と時間だけを表示するバルーンを表示できます。
	IEnumerator SetMessagesImpl(List<MessageModel> messageModels, bool withAnimation) {

		for (int i = 0; i < messageModels.Count; i++) {
			var message = messageModels[i];
			// Uses the id stored by Init to choose, per message, the balloon's ownership and its
			// slide direction.
			var isMy = message.IsMyMessage(myUserId);
			
			var listItemMessageBalloon = (ListItemMessageBalloon)Instantiate(listItemMessageBalloonPrefab);
			listItemMessageBalloon.SetMessageInfo(message, isMy);

			// Set sign;
			var sign = isMy ? 1 : -1;
			
			// withAnimation の時はクエストリザルト時のアニメーションがスムーズに始まるように
			// ANIMATION_INITIAL_DELAY で渡している時間だけ最初のメッセージの表示を遅らせています
			if (withAnimation) {
				// Each balloon starts later by ANIMATION_INTERVAL: the third one (i = 2) waits
				// 0.25 + 2 × 0.05 = 0.35 s. The offset is +600 for own messages and -600 for
				// others, so the two sides slide in from opposite directions.
				scrollView.Helper.AddItemAnimated(listItemMessageBalloon.gameObject, ANIMATION_INITIAL_DELAY + i * ANIMATION_INTERVAL, sign * 600f, true);
			} else {
				scrollView.Helper.AddItem(listItemMessageBalloon.gameObject, true, false);
			}
			
			// Also true at i = 0, so the first balloon is added before the first frame break.
			if (i % LOAD_COUNT_THRESHOLD == 0) {
				yield return null;
			}
		}

		// After all balloons are added, update the scroll content size.
		scrollView.Helper.UpdateScrollContentSize(0f, 0f);
		scrollView.Helper.UpdateStartPosition();	// メッセージが足りない場合は、バルーンの表示を上から表示したいので、表示の高さを表示バルーン数から取得し直します。
		// Runs last, so the collider matches the final content size.
		scrollView.Helper.UpdateColliderSize();
	}

	void ShowNoItemMessageTexts(bool enable) {
	}

	public void ResetPosition() {
		scrollView.ResetScrollPos();
	}
	
	public void OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition) {
		// Forwards touch drags to the scroll view; callers must pass input through here for the
		// list to move.
		scrollView.Scroll(inputPosition, deltaPosition);
	}
	
}
