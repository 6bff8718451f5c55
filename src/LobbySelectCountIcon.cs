/*
 * One selection-count pip. When unselected it shows the neutral icon; when selected it shows the
 * player or friend variant, chosen by the flag that Init stores. Init also resets the pip to
 * unselected, so it must run before SetSelected for the variant to be right.
 */
using UnityEngine;

public class LobbySelectCountIcon : MonoBehaviour
{
  [SerializeField]
  private exSprite iconNone;
  [SerializeField]
  private exSprite iconPlayer;
  [SerializeField]
  private exSprite iconFriend;
  private bool isPlayer;

  public void Init(bool isPlayer)
  {
    this.isPlayer = isPlayer;
    this.SetSelected(false);
  }

  public void SetSelected(bool selected)
  {
    if (selected)
    {
      this.iconNone.gameObject.SetActive(false);
      this.iconPlayer.gameObject.SetActive(this.isPlayer);
      this.iconFriend.gameObject.SetActive(!this.isPlayer);
    }
    else
    {
      this.iconNone.gameObject.SetActive(true);
      this.iconPlayer.gameObject.SetActive(false);
      this.iconFriend.gameObject.SetActive(false);
    }
  }
}
