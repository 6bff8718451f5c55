/*
 * Tab strip built from two button lists that line up by index. SwitchEnable(id) shows the
 * enabled-look button for tab id and the disabled-look button for every other tab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ListView_Tab : MonoBehaviour
{
  [SerializeField]
  private List<EX2D_Button> m_EnableList = new List<EX2D_Button>();
  [SerializeField]
  private List<EX2D_Button> m_DesableList = new List<EX2D_Button>();

  public List<EX2D_Button> EnableList
  {
    get
    {
      return this.m_EnableList;
    }
  }

  public List<EX2D_Button> DesableList
  {
    get
    {
      return this.m_DesableList;
    }
  }

  public void SwitchEnable(int id)
  {
    // Only the enable list's length is checked; an id at or past its count changes nothing.
    if (id >= this.m_EnableList.Count)
      return;
    // Every tab is reset first and then the chosen pair is flipped. For example, id 1 of three
    // tabs shows tab 1 as enabled and tabs 0 and 2 as disabled.
    this.m_EnableList.ForEach((Action<EX2D_Button>) (b => b.gameObject.SetActive(false)));
    this.m_DesableList.ForEach((Action<EX2D_Button>) (b => b.gameObject.SetActive(true)));
    this.m_EnableList[id].gameObject.SetActive(true);
    this.m_DesableList[id].gameObject.SetActive(false);
  }
}
