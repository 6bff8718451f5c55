/*
 * Extends the element cell with a row of six material slots. GenerateItem instantiates the
 * check-cell prefab six times and fills slots from the cached model's evolve requirements with how
 * many the player lacks and has. It resets the leftover slots and lays them out 85 units apart
 * under a locator. It reads GetElementInfo, so SetElementInfo must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class ListItemShinkaElement_Shinka : ListItemShinkaElement {
    #region SerializeFiled

    [SerializeField] private Transform m_ListitemLocator;
    [SerializeField] private ListItemElementCheck m_CheckListitemPrefab;

    #endregion

    #region Public Members

    #endregion

    #region Private Members

    private List<GameObject> m_ListItemObjList = new List<GameObject>();

    #endregion

    #region Monobehaviour Methods
    
    #endregion

    #region Private Methods

    #endregion

    #region Public Methods

    public void SetElementInfo(ElementModel targetModel, bool enable, bool isMask, int ownCount = 0) {
        // Passes no owned list, so the base hides the progress arrow.
        SetElementInfo(targetModel, enable, isMask, ownCount, null);
    }

    public void GenerateItem( List<ElementModel> userElementList) {
        // A missing prefab or list returns before any slot is created.
        if (m_CheckListitemPrefab == null) return;
        if (userElementList == null) return;

        List<EvolveRequireElementModel> materialList = GetElementInfo().evolves;

        // Six slots are fixed; requirements past the sixth get no slot.
        for (int i = 0; i < 6; i++) {
            ListItemElementCheck instance = Instantiate(m_CheckListitemPrefab) as ListItemElementCheck;

            if (instance != null) {

                if (i < materialList.Count) {
                    EvolveRequireElementModel elementData = materialList[i];

                    ElementModel element = elementData.ToElementModel();
                    ElementModel hasElement = userElementList.Find(e => (e.id == element.id));
                    int hasCount = (hasElement == null) ? 0 : hasElement.count;

                    // 必要ポイントを計算
                    int notHasCount = element.count - hasCount;
                    
                    instance.SetElementInfo(element, notHasCount, hasCount);
                } else {
                    instance.ResetData();
                }

                instance.transform.parent = m_ListitemLocator;
                instance.transform.ClearLocal();

                // 位置調整
                instance.transform.localPosition += Vector3.right * m_ListItemObjList.Count * 85;

                // Slots take this cell's layer so the same camera draws them.
                instance.gameObject.SetLayer(base.gameObject.layer);

                m_ListItemObjList.Add(instance.gameObject);
            }
        }
    }

    #endregion
}
