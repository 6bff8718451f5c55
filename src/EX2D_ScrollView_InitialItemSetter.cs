/*
 * Adds the inspector-assigned items to the scroll helper at Start. It then refreshes the start
 * position, content size, clipper and layout once, after all items are in.
 */
using UnityEngine;

public class EX2D_ScrollView_InitialItemSetter : MonoBehaviour
{
	[SerializeField][AutoSet(false)]
	private EX2D_ScrollView_Helper scrollViewHelper;
	
	[SerializeField]
	private GameObject[] initialItems;
	
	void Start()
	{
		foreach(var item in initialItems)
		{
			scrollViewHelper.AddItem(item, false, true);
		}
		
		scrollViewHelper.UpdateStartPosition();
		scrollViewHelper.UpdateScrollContentSize(0f, 0f);
		scrollViewHelper.UpdateClipper(true);
		scrollViewHelper.RepositionItems(null);
	}
}
