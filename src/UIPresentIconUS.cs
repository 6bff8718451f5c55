/*
 * Creates a child from the coin prefab for COIN and from the gem prefab for any other icon type,
 * then tints its exSprite with the item color.
 */
using UnityEngine;

public class UIPresentIconUS : MonoBehaviour
{
	public GameObject	m_Coin;
	public GameObject	m_Gem;

	/************************************************************/
	/*!
		@brief	アイコン差し替え.
		@param iconType アイコンの種類
		@param itemColor アイテムによって変更する色
	*/
	/************************************************************/
	public void SetImageUS(PresentIconType iconType ,UnityEngine.Color itemColor)
	{
		var prefab	=	iconType == PresentIconType.COIN ? m_Coin : m_Gem;
		if( prefab == null ) {
			return;
		}

		this.CreateItem( prefab ,itemColor );
	}

	/// <summary>
	/// プレハブをインスタンスして装着.
	/// </summary>
	private void CreateItem(GameObject prefab ,UnityEngine.Color itemColor)
	{
		// Each call adds one more child and leaves earlier ones in place; the instance gets unit
		// scale, no local offset and this object's layer.
		GameObject	itemObj	=	Object.Instantiate( prefab ) as GameObject;
		itemObj.transform.parent			=	base.transform;
		itemObj.transform.localScale		=	Vector3.one;
		itemObj.transform.localPosition	=	Vector3.zero;
		itemObj.layer	=	base.transform.gameObject.layer;

		var sprite	=	itemObj.GetComponent<exSprite>();
		sprite.color	=	itemColor;
		sprite.Commit();
	}
}
