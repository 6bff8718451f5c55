/*
 * Lays out equipment list items as a grid with m_WidthCountMax columns under this transform,
 * centred on its origin. Initialize replaces the items made earlier with one new item per model
 * and wires each item's press to the callback. It then places each item by its index: the column
 * comes from the index modulo the column count and the row from the integer quotient.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// ListItemEquipmentを3、6番目ごとに整列させる、4列も対応しているよアイコン今回ないけど
/// </summary>
public class EquipListItemContainer : ListItemContainer
{
    [SerializeField]
    ListItemEquipment itemPrefab;

    /// <summary>
    /// Items made by the last Initialize, in creation order; each item's index here drives its
    /// position.
    /// </summary>
    List<ListItemEquipment> m_cacheObjects = new List<ListItemEquipment>();
    [SerializeField]
    private int m_Width = 480;
    /// <summary>
    /// The setter discards its value, so width and height come only from the serialized fields.
    /// </summary>
    public override int width
    {
        get { return m_Width; }
        protected set {}
    }
    [SerializeField]
    private int m_Height = 480;
    public virtual int height
    {
        get { return m_Height; }
        protected set { }
    }
    [SerializeField]
    private int m_WidthCountMax = 3;

    [SerializeField]
    float itemWidth = 80f;
    [SerializeField]
    float itemHeight = 80f;

    public void Initialize(EX2D_GUIController controller, List<EquipmentModel> models, Action<EquipmentModel> onSelectCallback)
    {
        // A null or empty list returns before anything is destroyed, so the old items stay in
        // place.
        if (models == null || models.Count == 0) return;

        // リストの表示をクリアする
        m_cacheObjects.ForEach(obj=>
        {
            Destroy(obj.gameObject);
        });

        m_cacheObjects.Clear();

        // キャッシュをクリアしたので、あらためて数え上げる
        // アイテム数がｎ％ｍのとき、設定されていない場所を埋めるか否か

        int surplusItemCount = models.Count % m_WidthCountMax;
        // Size of the last row: with 3 columns, 8 items leave 2, while 9 items give a full row of
        // 3.
        if (surplusItemCount == 0)
        {
            surplusItemCount = m_WidthCountMax;
        }
        // An even-sized partial last row is shifted half an item to the right; centerfyBoth means
        // the last row is full and needs no shift.
        bool centerfyStart = (surplusItemCount % 2 == 0);
        bool centerfyBoth = ((m_WidthCountMax - surplusItemCount) == 0);
        // Row count minus one, used to centre the rows vertically; 8 items in 3 columns give 2.
        int heightCount = (models.Count / m_WidthCountMax) - 1 + (centerfyBoth ? 0 : 1);
        float centerfy = 0;

        Transform thisT = transform;

        foreach (EquipmentModel model in models)
        {
            ListItemEquipment tmp_ListItem = (ListItemEquipment)Instantiate(itemPrefab);

            // 中身を設定する
            tmp_ListItem.SetEquipmentData(model);
            tmp_ListItem.SetOnPressedDelegate((selectedModel) => { onSelectCallback(selectedModel); });

            Transform t = tmp_ListItem.transform;
            t.parent = thisT;
            t.ClearLocal();

            // 余りを埋め込む処理
            centerfy = 0;

            // 何周目か
            var heightLevel = 0;

            if (centerfyBoth == false)
            {

                if (m_cacheObjects.Count > 0)
                {
                    if (m_cacheObjects.Count - models.Count < m_WidthCountMax)
                    {
                        heightLevel = (m_cacheObjects.Count - (m_cacheObjects.Count % m_WidthCountMax)) / m_WidthCountMax;

                        if (centerfyStart)
                        {
                            // Applies to the last surplusItemCount items. Example: with 8 items, 3
                            // columns and itemWidth 80, indices 6 and 7 get +40 and land at -40
                            // and 40.
                            if ((models.Count - m_cacheObjects.Count) <= surplusItemCount)
                            {
                                centerfy = itemWidth / 2;
                            }
                        }
                    }
                }
            }
            // Column offset from the centre column: with 3 columns and itemWidth 80, columns 0, 1
            // and 2 sit at -80, 0 and 80, plus any shift.
            float pos_width = (m_cacheObjects.Count % m_WidthCountMax - ((m_WidthCountMax - 1f) / 2f)) * itemWidth + centerfy;
            // Row 0 is the highest: with heightCount 2 and itemHeight 80, rows 0, 1 and 2 sit at
            // 80, 0 and -80.
            float pos_height = ((heightCount - (m_cacheObjects.Count / m_WidthCountMax))) * itemHeight - (itemHeight * heightCount / 2);
            t.localPosition = new Vector3(pos_width, pos_height, 0);

            m_cacheObjects.Add(tmp_ListItem);
        }

    }
}
