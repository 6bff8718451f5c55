/*
 * Shows at most one of two arrow objects according to InnerState: OFF hides both, UP_ON shows only
 * the up arrow and DOWN_ON shows only the down arrow. LobbyFieldSynergyPart picks the state from
 * the sign of a rounded synergy rate.
 */
using UnityEngine;

public class LobbyFieldSynergyUpDownArrowSwitcher : MonoBehaviour
{
  [SerializeField]
  private GameObject m_UpArrow;
  [SerializeField]
  private GameObject m_DownArrow;

  private void Start()
  {
  }

  public void SwitchArrow(LobbyFieldSynergyUpDownArrowSwitcher.InnerState state)
  {
    Debug.Log(state);
    switch (state)
    {
      case LobbyFieldSynergyUpDownArrowSwitcher.InnerState.OFF:
        this.m_UpArrow.SetActive(false);
        this.m_DownArrow.SetActive(false);
        break;
      case LobbyFieldSynergyUpDownArrowSwitcher.InnerState.UP_ON:
        this.m_UpArrow.SetActive(true);
        this.m_DownArrow.SetActive(false);
        break;
      case LobbyFieldSynergyUpDownArrowSwitcher.InnerState.DOWN_ON:
        this.m_UpArrow.SetActive(false);
        this.m_DownArrow.SetActive(true);
        break;
    }
  }

  public enum InnerState
  {
    OFF,
    UP_ON,
    DOWN_ON,
  }
}
