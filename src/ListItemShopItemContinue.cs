/*
 * Shop row that also shows the player's gem total. Start hides that text only if SetOwnGem has not
 * run yet, and a later SetOwnGem shows it again.
 */
using UnityEngine;

public class ListItemShopItemContinue : ListItemShop
{
    #region SerializeField

    [SerializeField]
    TextMesh m_TextOwnGem;

    #endregion

    bool m_OwnGemSet;

    #region Monobehaviour Methods

    void Start()
    {
        if (!m_OwnGemSet)
            m_TextOwnGem.gameObject.SetActive(false);
    }
    #endregion

    #region Private Methods

    #endregion

    #region Public Methods

    public void SetOwnGem(int gem)
    {
        m_OwnGemSet = true;
        m_TextOwnGem.gameObject.SetActive(true);
        m_TextOwnGem.text = string.Format("You have {0} gem(s).", gem);
    }

    #endregion
}
