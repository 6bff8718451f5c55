/*
 * Builds a friend list in an EX2D scroll view from FriendModel data. It creates the items in a
 * coroutine spread over several frames, then updates the content size, start position and clipper.
 * Presses on an item's select button reach ButtonSelectPressed only when the view is not
 * scrolling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendScrollView : MonoBehaviour
{
	[SerializeField]
	private EX2D_ScrollView scrollView;

	[SerializeField]
	private ListItemFriend listItemFriendPrefab;

	private const int LOAD_COUNT_THRESHOLD = 20;
	private const float ANIMATION_INITIAL_DELAY = 0.25f;
	private const float ANIMATION_INTERVAL = 0.05f;

	public System.Action<FriendModel> ButtonSelectPressed;

	private Coroutine createListItemCoroutine;

	public void Init()
	{
		scrollView.Helper.UpdateClipper();
	}

	public void SetParentController(EX2D_GUIController controller)
	{
		scrollView.Panel = controller;
	}

	public void SetFriends(List<FriendModel> friends, bool withAnimation)
	{
		// Stops any build still in progress, so the old list's items are not added after Clear.
		if (createListItemCoroutine != null)
			StopCoroutine(createListItemCoroutine);

		scrollView.Helper.Clear();

		createListItemCoroutine = StartCoroutine(CreateListItemCoroutine(friends, withAnimation));
	}

	private IEnumerator CreateListItemCoroutine(List<FriendModel> friends, bool withAnimation)
	{
		for (var i = 0; i < friends.Count; i++)
		{
			var friendModel = friends[i];

			ListItemFriend listItemFriend = Instantiate(listItemFriendPrefab) as ListItemFriend;
			// The flag passed in is true only when followStatus equals 2.
			listItemFriend.SetFriendInfo(friendModel, friendModel.followStatus == 2, OnButtonSelectPressed); // 押しても消えないようにする

			if (withAnimation)
				scrollView.Helper.AddItemAnimated(listItemFriend.gameObject, ANIMATION_INITIAL_DELAY + i * ANIMATION_INTERVAL);
			else
				scrollView.Helper.AddItem(listItemFriend.gameObject);

			// Yields after items 0, 20, 40 and so on, so the first frame adds one item and each
			// later frame adds up to 20.
			if (i % LOAD_COUNT_THRESHOLD == 0)
			{
				// 条件を満たしたらフレーム終了
				yield return null;
			}
		}

		// Layout is updated only once every item exists; a restarted build runs this only for the
		// latest list.
		scrollView.Helper.UpdateScrollContentSize();
		scrollView.Helper.UpdateStartPosition();
		scrollView.Helper.UpdateClipper();
	}

	public void EnableFriendModels(bool enable)
	{
		scrollView.Helper.UpdateListItems((obj) => {
			// Assumes every item in the list carries a ListItemFriend component.
			var item = obj.GetComponent<ListItemFriend>();
			item.EnableFriendModel(enable);
		});
	}

	public void ResetPosition()
	{
		scrollView.ResetScrollPos();
	}

	public void OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
	{
		scrollView.Scroll(inputPosition, deltaPosition);
	}

	private void OnButtonSelectPressed(FriendModel friendModel)
	{
		if(scrollView.IsScrolling())
		{
			// スクロール中の場合はイベントを発生しない
			return;
		}

		// A press is dropped when nothing is subscribed.
		if (ButtonSelectPressed != null)
		{
			ButtonSelectPressed.Invoke(friendModel);
		}
	}
}
