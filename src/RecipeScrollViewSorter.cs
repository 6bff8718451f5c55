/*
 * Supplies the recipe-specific parts of a generic sort and filter base. These parts are label keys
 * for each filter and sort type, a filter on completion state, a comparison, and a way to get the
 * RecipeModel behind a list GameObject. The overrides read currentFilterType and currentSortType
 * from the base. The init, setup and sorted hooks do nothing here, and TargetEquip only stores a
 * value.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 一覧表示画面用ソート＆フィルタ機能
/// </summary>
public class RecipeScrollViewSorter : ScrollViewSorterBase<RECIPE_FILTER_TYPE,  RECIPE_SORT_TYPE, RecipeModel>
{

    EquipmentModel m_TargetEquip;

    /// <summary>
    /// Both sort types map to the BLANK key.
    /// </summary>
    protected Dictionary<RECIPE_SORT_TYPE, Message.Common_msg> m_SortTypeKeyStrings =
        new Dictionary<RECIPE_SORT_TYPE, Message.Common_msg>()
               {
                   { RECIPE_SORT_TYPE.NONE, Message.Common_msg.BLANK},
                   { RECIPE_SORT_TYPE.CATEGORY, Message.Common_msg.BLANK},
               };

   protected Dictionary<RECIPE_FILTER_TYPE, Message.Common_msg> m_FilterTypeKeyStrings =
       new Dictionary<RECIPE_FILTER_TYPE, Message.Common_msg>()
              {
                   { RECIPE_FILTER_TYPE.ALL, Message.Common_msg.COND_KEY_ALL},
                   { RECIPE_FILTER_TYPE.COMPLETED, Message.Common_msg.COND_KEY_COMPLETE},
                   { RECIPE_FILTER_TYPE.UNCOMPETE, Message.Common_msg.COND_KEY_UNCOMPLETE},
              };

   protected override void InitImpl()
   {

   }

   protected override void SetupViewsImpl()
   {

   }

   protected override void OnSorted()
   {
   }


   protected override Message.Common_msg GetFilterTypeText(RECIPE_FILTER_TYPE filterType)
   {
       // Types missing from the table fall back to BLANK instead of letting the Dictionary indexer
       // throw KeyNotFoundException.
       if (!m_FilterTypeKeyStrings.ContainsKey(filterType))
       {
           return Message.Common_msg.BLANK;
       }

       return m_FilterTypeKeyStrings[filterType];
   }

   protected override Message.Common_msg GetSortTypeText(RECIPE_SORT_TYPE sortType)
   {
       if (!m_SortTypeKeyStrings.ContainsKey(sortType))
       {
           return Message.Common_msg.BLANK;
       }

       return m_SortTypeKeyStrings[sortType];
   }

   protected override bool FilterPredicate(RecipeModel obj)
   {
       switch (currentFilterType)
       {
           case RECIPE_FILTER_TYPE.ALL:
               return true;

           case RECIPE_FILTER_TYPE.COMPLETED:
               return ( obj.isCompleted );

           case RECIPE_FILTER_TYPE.UNCOMPETE:
               return ( !obj.isCompleted );

           // Any other filter value keeps the item.
           default:
               break;
       }
       return true;
   }

   protected override int SortComparison(RecipeModel itemA, RecipeModel itemB)
   {
       if (itemA == null && itemB == null)
       {
           return 0;
       }

       // A null item sorts before any non-null item, and two nulls compare equal.
       if (itemA == null)
       {
           return -1;
       }

       if (itemB == null)
       {
           return 1;
       }

       // The order comes from plain differences; comparing id 3 with id 5 gives -2, so the first
       // item comes first.
       int comIDWeapon = itemA.id - itemB.id;
       int comCategory = itemA.category - itemB.category;


       int ret = 0;
       // Ascending id breaks ties. Under CATEGORY, two recipes in the same category (difference 0)
       // fall back to id order. For any other sort type, ret and certainRet are both the id
       // difference.
       int certainRet = comIDWeapon;//武器昇順

       switch (currentSortType)
       {
           case RECIPE_SORT_TYPE.CATEGORY:
               ret = comCategory;
               break;
           default:
               ret = comIDWeapon;
               break;
       }
       if (ret != 0) return ret;
       return certainRet;
   }

   protected override RecipeModel GameObjectConverter(GameObject obj)
   {
       var item = obj.GetComponent<ListItemRecipe>();
       // An object without a ListItemRecipe yields null instead of a model.
       if (item == null) return null;
       return item.recipe;
   }

   protected override bool IsAvailableCombinationImpl()
   {
       return true;
   }

   public EquipmentModel TargetEquip
   {
       get { return m_TargetEquip; }
       set { m_TargetEquip = value; }
   }
}
