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
		// Every type other than COIN shows the gem prefab.
		var prefab	=	iconType == PresentIconType.COIN ? m_Coin : m_Gem;
		if( prefab == null ) {
			return;
		}

		// Each call adds another child and never removes earlier ones, so repeated calls stack
		// icons.
		this.CreateItem( prefab ,itemColor );
	}

	/// <summary>
	/// プレハブをインスタンスして装着.
	/// </summary>
	private void CreateItem(GameObject prefab ,UnityEngine.Color itemColor)
	{
		// The child takes this object's layer so the same camera renders it. Scale one and
		// position zero seat it exactly on the parent.
		GameObject	gameObject	=	Object.Instantiate( prefab ) as GameObject;
		gameObject.transform.parent			=	base.transform;
		gameObject.transform.localScale		=	Vector3.one;
		gameObject.transform.localPosition	=	Vector3.zero;
		gameObject.layer	=	base.transform.gameObject.layer;

		// The prefab must carry an exSprite, otherwise the colour assignment throws. Commit is
		// needed to push the colour change.
		var exSprite	=	gameObject.GetComponent<exSprite>();
		exSprite.color	=	itemColor;
		exSprite.Commit();
	}
}
