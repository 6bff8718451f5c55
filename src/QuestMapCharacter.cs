/*
 * Parents a given character object under this transform at 180× scale on the GUI layer, destroying
 * whichever character it held before; DestryCharacterGenerator destroys the current one and
 * forgets it.
 */
using UnityEngine;

public class QuestMapCharacter : MonoBehaviour
{
    private GameObject m_Character;
    private Transform m_ChacheTrans;

    private UIPlayer m_UIPlayer;

    public void SetCharacterGenerator(GameObject obj, bool isCopy = false)
    {
        if (m_Character != null)
        {
            Destroy(m_Character);
            m_Character = null;
        }

        m_Character = obj;

        m_ChacheTrans = obj.transform;
        m_ChacheTrans.parent = this.transform;
        m_ChacheTrans.ClearLocal();

        m_ChacheTrans.localScale = Vector3.one*180;

        m_Character.SetLayer(LayerMaskDef.GUI);

        m_Character.SetActive(true);
    }
	
	public void DestryCharacterGenerator()
	{
		Destroy(m_Character);
		m_ChacheTrans = null;
		m_Character = null;
	}
}
