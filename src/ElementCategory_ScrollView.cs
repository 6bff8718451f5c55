/*
 * Fills a scroll view with category list items and keeps the surrounding frame sized to it.
 * LoadItem clears the helper and starts AddListItems as a coroutine on the GUIManager singleton.
 * That coroutine adds the items sorted by id, then refreshes the content size and scroll position.
 * ResizeViews runs whenever the scroll view's transform changes. It lays out the header and footer
 * colliders, the background sprites and the button container around the view's current size.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ElementCategory_ScrollView : MonoBehaviour
{
	private const float defaultBgWidth = 432;
	private const float borderWidth = 4;

	[SerializeField]
	private EX2D_ScrollView scrollView;
	
	[SerializeField]
	private BoxCollider collisionMaskHeader;
	
	[SerializeField]
	private BoxCollider collisionMaskFooter;
	
	[SerializeField]
	private exSpriteBorder backgroundBorder;
	
	[SerializeField]
	private exSprite[] backgroundSprites;
	
	[SerializeField]
	private GameObject buttonContainer;
	
	[SerializeField]
	private ListItemElementCategory listItemPrefab;

	public event System.Action<ElementCategoryModel> OnSelected;
	
	public void Init()
	{
		// 二重登録を防ぐため一度外してから登録する
		scrollView.ScrollViewTransformModified -= ResizeViews;
		scrollView.ScrollViewTransformModified += ResizeViews;
	}
	
	public void SetParentController(EX2D_GUIController controller)
	{
		scrollView.Panel = controller;
	}

	public void LoadItem(ElementCategoryModels models, EX2D_GUIController controller, OnButtonPressedDelegate icon_tapped_event = null, System.Action onComplete = null)
	{
		// Clears the old items before the coroutine starts adding new ones.
		scrollView.Helper.Clear(true, true);

		Singleton<GUIManager>.I.StartCoroutine(AddListItems(models.categorys, controller, icon_tapped_event, onComplete));
	}
	
	public IEnumerator AddListItems(List<ElementCategoryModel> items, EX2D_GUIController controller, OnButtonPressedDelegate icon_tapped_event = null, System.Action onComplete = null)
	{
		// Sorts the caller's list in place by ascending id.
		items.Sort((itemA, itemB) => itemA.id - itemB.id);

		int index = 0;

		while(index < items.Count)
		{
			var targetItem = items[index];
			var listItem = Instantiate(listItemPrefab) as ListItemElementCategory;
			listItem.SetModelData(targetItem);
			listItem.SetOnPressDelegate(icon_tapped_event);
			// The suffix is the helper's item count before this item is added, so names run 0, 1,
			// 2, … after a clear.
			listItem.name = listItemPrefab.name + scrollView.Helper.Items.Count.ToString();
			scrollView.Helper.AddItem(listItem.gameObject, false, true);

			// The first 22 items are added in one frame, and from then on the coroutine waits a
			// frame after each item.
			if(index > 20)
				yield return null;

			index ++;
		}

		// Content size, start position and scroll reset run only after every item is in the
		// helper.
		scrollView.Helper.UpdateScrollContentSize(0f, 0f);

		scrollView.Helper.UpdateStartPosition();
		scrollView.Helper.ScrollView.ResetScrollPos();
		
		if(onComplete != null)
			onComplete();
	}

	public void UpdateClipper()
	{
		scrollView.Helper.UpdateClipper(true);
	}

	public void ResizeViews()
	{
		ResizeViews(scrollView);
	}
	
	private void ResizeViews(EX2D_ScrollView s)
	{
		var helper = scrollView.Helper;
		
		var size = scrollView.ScrollViewSize;
		if(collisionMaskHeader != null)
		{
			var p = collisionMaskHeader.transform.localPosition;
			var headerSize = collisionMaskHeader.size;

			// Places the header collider just above the view: a view at y 0 and 400 high with a
			// 40-high header puts it at y 220. The footer mirrors this below.
			collisionMaskHeader.transform.localPosition = new Vector3(p.x, scrollView.transform.localPosition.y + size.y / 2f + headerSize.y / 2f, p.z);		
		}

		if(collisionMaskFooter != null)
		{
			var p = collisionMaskFooter.transform.localPosition;
			var footerSize = collisionMaskFooter.size;
			
			collisionMaskFooter.transform.localPosition = new Vector3(p.x, scrollView.transform.localPosition.y - size.y / 2f - footerSize.y / 2f, p.z);		
		}

		// The background is the view plus a 4-unit border on each side: a 400-high view gives 408.
		float w = scrollView.ScrollViewSize.x + borderWidth * 2;
		float h = scrollView.ScrollViewSize.y + borderWidth * 2;
		
		if(backgroundBorder != null)
		{
			backgroundBorder.width = w;
			backgroundBorder.height = h;
			backgroundBorder.Commit();
			
			var pos = backgroundBorder.transform.localPosition;
			backgroundBorder.transform.localPosition = new Vector3(pos.x, scrollView.transform.localPosition.y, pos.z);
		}

		foreach(exSprite exs in backgroundSprites)
		{
			exs.width = w;
			exs.height = h;
			exs.Commit();
		}
		
		if(buttonContainer != null)
		{
			// Pins the button container to the bottom edge of the background.
			buttonContainer.transform.localPosition = new Vector3(0, -h / 2, buttonContainer.transform.localPosition.z);
		}

		helper.UpdateClipper(false);
	}

	public void ClearElements()
	{
		scrollView.Helper.Clear(true, false);
	}

	public EX2D_ScrollView ScrollView
	{
		get
		{
			return scrollView;
		}
	}
}
