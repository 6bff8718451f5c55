/*
 * Fills a scroll view with one ListItemPresent per PresentModel, spreading creation over several
 * frames in a coroutine. Each item's receive button is forwarded as the ButtonReceivePressed
 * event, unless the view is scrolling at the time. SetPresents clears the view first. Content size
 * and start position are updated only after the last item has been added.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PresentScrollView : MonoBehaviour
{
    private const int LOAD_COUNT_THRESHOLD = 20;
    private const float ANIMATION_INITIAL_DELAY = 0.25f;
    private const float ANIMATION_INTERVAL = 0.05f;

    [SerializeField]
    private EX2D_ScrollView scrollView = null;

    [SerializeField]
    private ListItemPresent listItemPresentPrefab = null;

    public event Action<PresentModel> ButtonReceivePressed = null;

    public void Init()
    {
        this.scrollView.Helper.UpdateClipper();
    }

    public void SetParentController(EX2D_GUIController controller)
    {
        this.scrollView.Panel = controller;
    }

    public void SetPresents(List<PresentModel> presents, bool withAnimation)
    {
        this.scrollView.Helper.Clear();
        this.StartCoroutine(this.CreateListItemCoroutine(presents, withAnimation));
    }

    private IEnumerator CreateListItemCoroutine(List<PresentModel> presents, bool withAnimation)
    {
        for (int i = 0; i < presents.Count; i++)
        {
            var presentModel = presents[i];
            var listItemPresent = Instantiate(listItemPresentPrefab) as ListItemPresent;
            listItemPresent.SetPresentInfo(presentModel, this.OnButtonRecievePressed);

            if (withAnimation == true)
            {
                // Animated items get staggered delays: 0.25 s for the first item, then 0.05 s more
                // for each one after it. For example, the fifth item (index 4) starts at 0.45 s.
                this.scrollView.Helper.AddItemAnimated(
                    listItemPresent.gameObject,
                    ANIMATION_INITIAL_DELAY + i * ANIMATION_INTERVAL);
            }
            else
            {
                this.scrollView.Helper.AddItem(listItemPresent.gameObject, true, false);
            }

            // Yields one frame after items 0, 20, 40 and so on. The first item is added on its
            // own, and after that up to 20 items are added per frame.
            if (i % LOAD_COUNT_THRESHOLD == 0)
            {
                yield return null;
            }
        }

        // Runs once after the loop; with an empty list it runs immediately.
        this.scrollView.Helper.UpdateScrollContentSize();
        this.scrollView.Helper.UpdateStartPosition();
    }

    public void ResetPosition()
    {
        this.scrollView.ResetScrollPos();
    }

    public void OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
    {
        this.scrollView.Scroll(inputPosition, deltaPosition);
    }

    private void OnButtonRecievePressed(PresentModel presentModel)
    {
        // Presses made while the view is scrolling are dropped, not queued.
        if (this.scrollView.IsScrolling())
        {
            return;
        }

        // ボーナス一覧から呼ばれるのでイベントを投げる
        if (this.ButtonReceivePressed != null)
        {
            this.ButtonReceivePressed(presentModel);
        }
    }
}
