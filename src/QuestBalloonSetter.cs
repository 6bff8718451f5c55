/*
 * Holds inspector settings for placing quest balloons: a balloon prefab, the locator parent, an
 * auto-open flag, a free-text parameter block and gizmo drawing options, with no behavior of its
 * own.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestBalloonSetter : MonoBehaviour
{
    /// <summary>
    /// Gizmo display options, serialized so they can be edited in the inspector.
    /// </summary>
    [System.Serializable]
    public class GizmoSetting
    {
        public bool m_IsDrawPlaying = false;

        public bool m_IsWireBalloon = false;

        public bool m_IsEnable = true;

        public Color m_GizmoBalloonColor = Color.white;
    }

    #region member

    public ListItemQuestBalloon m_BalloonPrefab;

    public Transform m_BalloonLocatorParent;

    public bool m_isOpenAutomaticaly = false;

    private List<GameObject> m_BalloonList = new List<GameObject>();

    public GizmoSetting m_Gizmo = new GizmoSetting();

    [Multiline]
    public string m_Params = string.Empty;

    #endregion
}
