/*
 * Shows one material icon per field-synergy entry, each with an up arrow, a down arrow or no
 * arrow. UpdateStatus activates locators in entry order, sets each one's material icon and arrow,
 * and hides the locators left over. A null or empty list hides them all. GetIconMaterial and
 * GetSwitcher return null for indexes past the locator array, and SetIcon and SetArrow then do
 * nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LobbyFieldSynergyPart : MonoBehaviour
{
  [SerializeField]
  private PrefabLocator[] m_materialIconLocators;

  public void UpdateStatus(List<FieldSynergy> synergy)
  {
    if (synergy == null || synergy.Count == 0)
    {
      foreach (Component locator in this.m_materialIconLocators)
        locator.gameObject.SetActive(false);
    }
    else
    {
      int count = synergy.Count;
      for (int index = 0; index < count; ++index)
      {
				// Entry i always uses locator i.
				this.m_materialIconLocators[index].gameObject.SetActive(true);
        this.SetIcon(index, synergy[index].material);
        // The rate is rounded to the nearest int before choosing the arrow. For example, 0.4 gives
        // 0 and no arrow, 1.6 gives 2 and an up arrow, and -0.6 gives -1 and a down arrow.
        this.SetArrow(index, Mathf.RoundToInt(synergy[index].rate));
      }
      for (int index = count; index < this.m_materialIconLocators.Length; ++index)
				this.m_materialIconLocators[index].gameObject.SetActive(false);
    }
  }

  public IconMaterial GetIconMaterial(int index)
  {
    if (this.m_materialIconLocators.Length <= index)
      return null;
    return this.m_materialIconLocators[index].GetInstance<IconMaterial>();
  }

  public LobbyFieldSynergyUpDownArrowSwitcher GetSwitcher(int index)
  {
    if (this.m_materialIconLocators.Length <= index)
      return null;
		// The switcher is taken from the locator object itself, while the icon is the locator's
		// spawned instance.
		return this.m_materialIconLocators[index].GetComponent<LobbyFieldSynergyUpDownArrowSwitcher>();
  }

  public void SetArrow(int index, int rate)
  {
    LobbyFieldSynergyUpDownArrowSwitcher switcher = this.GetSwitcher(index);
    // Zero selects OFF, a positive rate selects UP_ON and a negative rate selects DOWN_ON.
    LobbyFieldSynergyUpDownArrowSwitcher.InnerState state = rate == 0 ? LobbyFieldSynergyUpDownArrowSwitcher.InnerState.OFF : (0 >= rate ? LobbyFieldSynergyUpDownArrowSwitcher.InnerState.DOWN_ON : LobbyFieldSynergyUpDownArrowSwitcher.InnerState.UP_ON);
    // Without a switcher, the arrows are left unchanged.
    if (!(switcher != null))
      return;
    Debug.Log(string.Concat(new object[4]
    {
      "[FSPSetArrow:b]",
      index,
      "   ",
      rate
    }));
    switcher.SwitchArrow(state);
  }

  public void SetIcon(int index, int materialId)
  {
    IconMaterial iconMaterial = this.GetIconMaterial(index);
    if (!(iconMaterial != null))
      return;
    Debug.Log(string.Concat(new object[4]
    {
      "[FSPSeticon:g]",
      index,
      "   ",
      materialId
    }));
    iconMaterial.SetMaterialIcon(materialId);
  }
}
