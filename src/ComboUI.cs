using UnityEngine;

/// <summary>
/// The combo count shown beside a player; it carries the player's combo bullet effect along when
/// the combo is inherited.
/// </summary>
public class ComboUI : MonoBehaviour
{
    private Player _player;

    public void Initialize(Player player)
    {
        _player = player;
    }

    /// <summary>Shows the inherited combo on the other player's UI.</summary>
    public void InheritBulletEffectTo(Player other, int inheritCount)
    {
        if (other && other.UI.ComboUI)
        {
            other.UI.ComboUI.gameObject.SetActive(inheritCount > 0);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
