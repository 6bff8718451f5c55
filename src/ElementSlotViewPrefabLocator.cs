/*
 * Copies the configured slot icon size onto the created view's slot selector before the base
 * locator finishes its instance-created handling.
 */
using UnityEngine;

public class ElementSlotViewPrefabLocator : PrefabLocator
{
    [SerializeField]
    EquipmentSlotIcon.Size m_Size;

    protected override void OnInstanceCreated()
    {
        // ※進化元のスロットサイズはここで変更する必要がある

        var comp = this.GetInstance<ElementSlotView>();
        comp.equipElementSlotSelector.m_Size = m_Size;
        base.OnInstanceCreated();
    }
}
