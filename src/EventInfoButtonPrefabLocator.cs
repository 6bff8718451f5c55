/*
 * Sizes the BoxCollider of the spawned EventInfoButton before base setup runs.
 */
using UnityEngine;

/// <summary>
/// 네이밍 주의... EventInfoButton을 프리팹화 한것뿐임...
/// </summary>
public class EventInfoButtonPrefabLocator : PrefabLocator 
{
	#region Serialize

    [SerializeField]
    private Vector3 m_ColliderSize;
    
    #endregion

    protected override void OnInstanceCreated()
    {
        // Depth is forced to 0.2 whatever was serialized; width and height come from
        // m_ColliderSize.
        m_ColliderSize.z = 0.2f;

        EventInfoButton eventInfoButton = GetInstance<EventInfoButton>();

        BoxCollider collider = eventInfoButton.BtnCollider as BoxCollider;
        collider.size = m_ColliderSize;

        base.OnInstanceCreated();
    }
}
