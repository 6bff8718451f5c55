/*
 * Builds a vertical or horizontal strip of sub-quest items from models. SetData destroys the
 * previous items and instantiates one prefab per visible model, spacing them m_Margin apart along
 * the chosen axis under the anchor. It can then recenter the anchor so the strip sits around its
 * origin. StartScroll waits one frame, then starts the text scroll on every item.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class SubQuestInfoList : MonoBehaviour
{
	private enum ListDir
	{
		VERTICAL,
		HORIZON,
	}

	[SerializeField]
	private ListDir m_Dir;
	[SerializeField]
	private float m_Margin;
	[SerializeField]
	private Transform m_Anchor;
	[SerializeField]
	private ListItemSubQuestInfo	m_SubInfoPrefab;

	private List<ListItemSubQuestInfo> m_ItemList;

	[SerializeField]
	private bool m_IsEnableText = true;

	[SerializeField]
	private bool m_Centering = true;
	[SerializeField]
	private float m_IconScale = 1f; // アイコン表示倍率(通常は1)


	void Start()
	{
	}
	private void ClearList()
	{
		if(  m_ItemList != null )
		{
			m_ItemList.ForEach( (ListItemSubQuestInfo item) =>
				{
					Destroy( item.gameObject );
				});
			m_ItemList.Clear();
		}
	}

	public void SetData( List<SubQuestModel> subInfo )
	{
		ClearList();
		if( m_ItemList == null )
		{
			m_ItemList = new List<ListItemSubQuestInfo>();
		}
		// Null or empty input leaves an empty list, with old items already destroyed and the
		// anchor unchanged.
		if( subInfo == null || subInfo.Count == 0 ) return;

		List<SubQuestModel> copyList = new List<SubQuestModel>( subInfo );
		// Only models whose IsVisible is true get an item.
		List<SubQuestModel> subInfoList = copyList.FindAll( (SubQuestModel info) =>
		{
			return info.IsVisible;
		} );

		if( subInfoList != null )
		{
			subInfoList.ForEach( (SubQuestModel info) =>
			{
				ListItemSubQuestInfo newItem = GenerateItem();
				if( newItem != null )
				{
					newItem.transform.parent = m_Anchor ?? transform;
					newItem.transform.ClearLocal();
					
					// The current count is the item's index, so items land at 0, m_Margin,
					// 2·m_Margin and so on.
					if( m_Dir == ListDir.VERTICAL )
						newItem.transform.localPosition = new Vector3( 0, m_ItemList.Count * m_Margin, -1 );
					else
						newItem.transform.localPosition = new Vector3( m_ItemList.Count * m_Margin, 0, -1 );
					
					newItem.gameObject.SetLayer( gameObject.layer );
					
					newItem.SetData( info, m_IsEnableText );
					
					newItem.SetIconScale( m_IconScale );
				
					m_ItemList.Add( newItem );
				}
			});
			
			if( m_Anchor != null && m_Centering )
			{
				Vector3 currentAnchorPos = m_Anchor.localPosition;
				if( m_Dir == ListDir.VERTICAL )
				{
					// Shifts the anchor back by half the strip length: three items with margin 10
					// sit at 0, 10 and 20, and the anchor moves to -10 so they appear at -10, 0
					// and 10.
					currentAnchorPos.y = (m_ItemList.Count - 1) * m_Margin * (-0.5f);
				}
				else
				{
					currentAnchorPos.x = (m_ItemList.Count - 1) * m_Margin * (-0.5f);
				}
				m_Anchor.localPosition = currentAnchorPos;
			}
		}
	}

	private ListItemSubQuestInfo GenerateItem()
	{
		GameObject go = Instantiate( m_SubInfoPrefab.gameObject ) as GameObject;
		if( go == null ) return null;

		return go.GetComponent<ListItemSubQuestInfo>();
	}

	/// <summary>
	/// True once SetData has produced at least one item.
	/// </summary>
	public bool IsEnable
	{
		get
		{
			return (m_ItemList != null && m_ItemList.Count > 0);
		}
	}

	IEnumerator InitScroll()
	{
		// Waits one frame before telling each item to start scrolling.
		yield return null;
		foreach( var item in m_ItemList )
		{
			item.StartTextScrol();
		}
	}

	public void StartScroll()
	{
		StartCoroutine( InitScroll() );
	}
}
