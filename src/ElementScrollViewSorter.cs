/*
 * Configures sorting and filtering of element scroll view entries on top of ScrollViewSorterBase.
 * Two dictionaries map each sort type and filter type to the message key shown for it, and any
 * type missing from them falls back to BLANK. SortComparison orders elements by the chosen key and
 * breaks ties by id. GameObjectConverter pulls the element out of a ListItemEquipment row so the
 * base class can sort scroll view objects. The overridden filter predicate accepts every element,
 * while ElementFilterPredicate holds a narrower test that reads TargetEquip.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary> エレメントのスクロールビューのソート </summary>
public class ElementScrollViewSorter : ScrollViewSorterBase<ELEMENT_FILTER_TYPE, ELEMENT_SORT_TYPE, ElementModel>
{
    /// <summary>
    /// ElementFilterPredicate reads this for the CAN_EQUIP case; it is set through TargetEquip.
    /// </summary>
    EquipmentModel m_TargetEquip;    // ターゲット装備

    /// <summary> ソートタイプと Common_msg のキー名の辞書 </summary>
    protected Dictionary<ELEMENT_SORT_TYPE, Message.Common_msg> m_SortTypeKeyStrings =
    new Dictionary<ELEMENT_SORT_TYPE, Message.Common_msg>()
    {
    	{ ELEMENT_SORT_TYPE.NONE,          Message.Common_msg.BLANK },
        { ELEMENT_SORT_TYPE.ELEM_TYPE,     Message.Common_msg.SORT_KEY_KIND },
        { ELEMENT_SORT_TYPE.HAVING_COUNT,  Message.Common_msg.HAVING_COUNT },
        { ELEMENT_SORT_TYPE.SLOT_ASC,      Message.Common_msg.SORT_KEY_SLOTCOUNT },
		{ ELEMENT_SORT_TYPE.SLOT_DESC,     Message.Common_msg.SORT_KEY_SLOTCOUNT },
        { ELEMENT_SORT_TYPE.CATEGORY_TYPE, Message.Common_msg.SORT_KEY_CATEGORY },
    };

    /// <summary> フィルタータイプと Common_msg のキー名の辞書 </summary>
    protected Dictionary<ELEMENT_FILTER_TYPE, Message.Common_msg> m_FilterTypeKeyStrings =
    new Dictionary<ELEMENT_FILTER_TYPE, Message.Common_msg>()
    {
        { ELEMENT_FILTER_TYPE.ALL,       Message.Common_msg.COND_KEY_ALL },
        { ELEMENT_FILTER_TYPE.CAN_EQUIP, Message.Common_msg.COND_KEY_CAN_EQUIP },
        { ELEMENT_FILTER_TYPE.CAN_EVOLVE,     Message.Common_msg.COND_KEY_CAN_CREATE },
        { ELEMENT_FILTER_TYPE.NOT_HAVE,   Message.Common_msg.COND_KEY_NOTHAVE }
    };

    /// <summary> 初期化 </summary>
    override protected void InitImpl()
    {
    }

    /// <summary> ビューの設定処理 </summary>
    override protected void SetupViewsImpl()
    {
    }

    /// <summary> ソート後の処理 </summary>
    override protected void OnSorted()
    {
    }

    /// <summary> フィルタータイプのテキスト設定 </summary>
    override protected Message.Common_msg GetFilterTypeText(ELEMENT_FILTER_TYPE filterType)
    {
        // A type without an entry yields BLANK instead of a KeyNotFoundException.
        if (!m_FilterTypeKeyStrings.ContainsKey(filterType)){
            return Message.Common_msg.BLANK;
        }
        return m_FilterTypeKeyStrings[filterType];
    }

    /// <summary> ソートタイプのテキスト設定 </summary>
    override protected Message.Common_msg GetSortTypeText(ELEMENT_SORT_TYPE sortType)
    {
        if (!m_SortTypeKeyStrings.ContainsKey(sortType)){
            return Message.Common_msg.BLANK;
        }
        return m_SortTypeKeyStrings[sortType];
    }

    /// <summary> フィルター用の述語 </summary>
    override protected bool FilterPredicate(ElementModel obj)
    {
        // Accepts every element whatever currentFilterType is.
        return true;
    }

    /// <summary> エレメント用のフィルター述語 </summary>
    protected bool ElementFilterPredicate(ElementModel element)
    {
        bool ret = false;
        // Only ALL, and CAN_EQUIP with no TargetEquip, return true. CAN_EQUIP with a target set,
        // CAN_EVOLVE and NOT_HAVE all return false.
        switch (currentFilterType)
        {
            case ELEMENT_FILTER_TYPE.ALL:       // 全て
                ret = true;
                break;
            case ELEMENT_FILTER_TYPE.CAN_EQUIP: // 装備できる
                if (TargetEquip == null)        // 対象なし
                {
                    ret = true;                 // 全て True
                }
                break;
            default:
                break;
        }

        return ret;
    }

    /// <summary> ソート用の比較機能 </summary>
    protected override int SortComparison(ElementModel itemA, ElementModel itemB)
    {
        // nullチェック
        if (itemA == null && itemB == null) return 0;
        // A null item sorts before any non-null item.
        if (itemA == null) return -1;
        if (itemB == null) return 1;

        // ベースになるソートの条件は 進化素材IDが若い順
        int basicResult_CharaType = itemA.id - itemB.id;

        // ソート分岐
        int result = 0;
        // The id difference is kept as the tiebreak for every sort type.
        int id = basicResult_CharaType; // idが同じだったらこの値で決定
        switch (currentSortType)
        {
            case ELEMENT_SORT_TYPE.ELEM_TYPE:    // 属性順
                result = basicResult_CharaType;
                break;
            case ELEMENT_SORT_TYPE.HAVING_COUNT:// 所持数順
                // Negated so larger counts come first: counts 5 and 2 give -(5-2) = -3, which puts
                // the item holding 5 first.
                result = -(itemA.count - itemB.count);
                break;
            case ELEMENT_SORT_TYPE.CATEGORY_TYPE:// カテゴリ順
                result = itemA.categoryId - itemB.categoryId;
                break;
            case ELEMENT_SORT_TYPE.SLOT_ASC:   // スロット数順(昇順)
                // Negated, so the item with more pieces sorts first: 4 pieces against 2 gives -2.
                result = -(itemA.pieces.Count - itemB.pieces.Count);
                break;
            case ELEMENT_SORT_TYPE.SLOT_DESC: // スロット数順(降順)
                // Not negated, so the item with fewer pieces sorts first: 2 pieces against 4 gives
                // -2.
                result = itemA.pieces.Count - itemB.pieces.Count;
                break;
            default:                          // デフォルトはidでのソートと同じ(進化素材ID順)
                result = basicResult_CharaType;
                break;
        }

        // もし、演算結果が等しかった場合はIDでソートする
        if (result == 0) { return id; }

        return result;
    }

    /// <summary> オブジェクトから装備データに変換 </summary>
    override protected ElementModel GameObjectConverter(GameObject obj)
    {
        ListItemEquipment listItem = obj.GetComponent<ListItemEquipment>();

        // An object without a ListItemEquipment component maps to null, and SortComparison orders
        // null before any element.
        if (listItem == null) { return null; }
        return listItem.element;
    }

    /// <summary> 組み合わせが可能かどうか </summary>
    protected override bool IsAvailableCombinationImpl()
    {
        return true;
    }

    /// <summary> セットするスロット対象 </summary>
    public EquipmentModel TargetEquip
    {
        get { return m_TargetEquip; }
        set { m_TargetEquip = value; }
    }
}
