/*
 * Checks whether an element fits an equipment's slot row, and lists the categories that have
 * elements. CanSetElementToSpecifiedSlot calls GetMinimumIndex to try start positions, and
 * GetMinimumIndex calls CheckSlot for each start. UsedElementSlot finds what already covers a
 * slot, reading usedList or, when that is null, defList.
 */
using System.Collections.Generic;

public class ElementHelper {
  public static bool CanSetElementToSpecifiedSlot(ElementModel element, EquipmentModel targetEquipment, int index) {
    List<ElementSlotShapeModel> slots = targetEquipment.slotList;
    if (element.count <= 0 && element.id != ElementModel.EMPTY_ELEMENT_ID) {
      return false;
    }

    // An out-of-range index means any slot will do, but that never holds for the empty element.
    if (index < 0 || slots.Count <= index) {
      if (element.id == ElementModel.EMPTY_ELEMENT_ID) {
        return false;
      }

      for (int i = 0; i < targetEquipment.slotList.Count; i++) {
        if (GetMinimumIndex(element, targetEquipment, i) >= 0) {
          return true;
        }
      }
      return false;
    }

    // EMPTYの場合だけ特別に最小単位を無視してチェック
    if (element.id == ElementModel.EMPTY_ELEMENT_ID) {
      // The empty element passes only over an existing removable element.
      ElementSlotModel targetSlot = UsedElementSlot(targetEquipment, index);
      if (targetSlot == null)        return false; // 元々空だった場所に空で埋めることはできない
      // エレメントフォーカス状態では外せませんのチェック。
      if (targetSlot.canRemove == false) return false;

      return true;
    }

    return GetMinimumIndex(element, targetEquipment, index) >= 0;
  }

  /// <summary>
  /// Tries starts from selectIndex leftward, one per piece, and returns the first one CheckSlot
  /// accepts, or -1. A three-piece element at 5 tries 5, then 4, then 3.
  /// </summary>
  public static int GetMinimumIndex(ElementModel element, EquipmentModel targetEquipment, int selectIndex) {
    int result = -1;
    for (int i = 0; i < element.pieces.Count; i++) {
      int startIndex = selectIndex - i;
      if (CheckSlot(element, targetEquipment, startIndex)) {
        result = startIndex;
        break;
      }
    }
    return result;
  }

  /// <summary>
  /// Every piece must land in range, on a slot with its own shape id, and over either nothing or a
  /// removable element with the same piece count.
  /// </summary>
  private static bool CheckSlot(ElementModel element, EquipmentModel targetEquipment, int startIndex) {
    List<ElementSlotShapeModel> slots = targetEquipment.slotList;

    for (int i = 0; i < element.pieces.Count; i++) {
      int targetIndex = startIndex + i;
      if (slots.Count <= targetIndex || targetIndex < 0) {
        return false;
      }

      ElementSlotModel usedSlot = ElementHelper.UsedElementSlot(targetEquipment, targetIndex);
      if (usedSlot != null) {
        if (usedSlot.canRemove == false) return false;  // エレメントフォーカス状態では外せませんのチェック。
        if (usedSlot.pieces.Count != element.pieces.Count) {
          return false;
        }
      }
      ElementPieceModel piece = element.pieces[i];
      ElementSlotShapeModel slot = slots[targetIndex];
      if (piece.slotShape.id != slot.id) {
        return false;
      }
    }
    return true;
  }

  public static ElementSlotModel UsedElementSlot(EquipmentModel targetEquipment, int index) {
    // A two-piece entry at slotIndex 3 covers indexes 3 and 4; the result is null when nothing
    // covers index.
    List<ElementSlotModel> slots = targetEquipment.usedList == null ? targetEquipment.defList : targetEquipment.usedList;
    var used = slots.Find ( e=> (e.slotIndex <= index) && (index < e.slotIndex + e.pieces.Count) );
    return used;
  }

  public static List<ElementCategoryModel> ExtractAvailableCategories(List<ElementCategoryModel> categoryModelList, List<ElementModel> elementModelList) {
    List<ElementCategoryModel> ret = new List<ElementCategoryModel>();
    // Keeps the categories used by any element, each id once even if the input repeats it, sorted
    // by ascending id.
    categoryModelList.ForEach((c) => {
      foreach (var element in elementModelList) {
        if (ret.Find((sc) => { return sc.id == element.categoryId; }) != null)
          continue;
        if (element.categoryId == c.id) {
          ret.Add(c);
          break;
        }
      }
    });
    ret.Sort((a, b) => {
      return a.id - b.id;
    });
    return ret;
  }

  public static List<ElementCategoryModel> ExtractAvailableCategories(List<ElementCategoryModel> categoryModelList, List<EvolveElementModel> evolveElementModelList) {
    var elementList = evolveElementModelList.ConvertAll<ElementModel>( e => e.element );
    return ExtractAvailableCategories(categoryModelList, elementList);
  }
}
