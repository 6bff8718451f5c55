/*
 * Lays out one row per skill in a vertical stack, pairing each skill with the used slot at the
 * same index. When there are no skills, a single placeholder skill named with the "none" message
 * is used instead. Rows are placed itemHeight apart going downward, and the container height is
 * then set from the skill count.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// ScrollView の各要素
public class ElementSkillListItemContainer : ListItemContainer
{
    [SerializeField]
    private ElementSkillListItem itemPrefab;

    [SerializeField]
    private int m_Width;
    
    [SerializeField]
    private float itemHeight = 70.0f;

    // コンテナ幅は設定値を返す
    public override int width {
        get { return m_Width; }
        protected set { }
    }

    public void Initialize( List<ElementSlotModel> usedList, List<SkillModel> skills, System.Action<int, SkillModel> onSelectCallback ) {
        if( skills == null || skills.Count == 0) {
            var none_skill = new SkillModel ();
            none_skill.name = GameString.GetString ( Message.Common_msg.NONE, -1 );
            none_skill.description = string.Empty;

            skills = new System.Collections.Generic.List<SkillModel> ();
            skills.Add ( none_skill );
        }

        int i = 0;
        float posY = 0.0f;
        var itemParentTransform = transform;

        foreach( var skill in skills ) {
            // Stops once the slots run out, so extra skills get no row, yet the height still
            // counts every skill. For example, 3 skills and 2 slots give 2 rows but a height of
            // 210 at 70 per row.
            if( usedList.Count <= i) { 
                break;
            }

            var item = (ElementSkillListItem)Instantiate( itemPrefab );

            var now_slot = usedList[i];
            item.SetBeforeSlotIndex(now_slot.slotIndex);
            now_slot.sIndex = 0;

            item.Initialize( now_slot, skill, onSelectCallback );
            
            var itemTransform = item.transform;
            itemTransform.parent = itemParentTransform;
            itemTransform.localPosition = new Vector3( 0.0f, posY, 0.0f );

            posY -= itemHeight;

            i ++;
        }

        height = (int)(itemHeight * skills.Count);
    }
}
