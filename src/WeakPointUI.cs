/*
 * Once IsInit is set, each LateUpdate forces this object's world Y position to 0.01.
 */
using UnityEngine;

public class WeakPointUI : MonoBehaviour
{
    private bool m_IsInit = false;
    public bool IsInit
    {
        get { return m_IsInit; }
        set { m_IsInit = value; }
    }

    private void LateUpdate()
    {
        if (m_IsInit)
        {
            transform.position = transform.position.YReplacedBy(0.01f);
        }
    }
}
