using UnityEngine;

/// <summary> スクロールビューの要素を作る </summary>
public class ElementScrollViewListItemCreator : ScrollViewListItemCreatorBase<ElementModel>
{
}
