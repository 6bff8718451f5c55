/*
 * Serializable description of one camera cut: a name, the candidate animation objects, and timed
 * events whose action names are resolved through OrderingActionTable.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
// 数値キーフレームごとのオブジェクトを作れない問題の対処
public class CameraAnimeCut
{
    [SerializeField]
    public string m_name = string.Empty;		///< タイトル
    [SerializeField]
    public List<GameObject> m_dataList = new List<GameObject>();
    [SerializeField]
    public List<Event> m_eventList = new List<Event>();

    [System.Serializable]
    public class Event
    {
        [SerializeField]
        public float time;      ///< 秒数
        [SerializeField]
        public string action = string.Empty;    ///< action名－＞OrderingActionTableで実態化
        [SerializeField]
        public string arg = string.Empty;       ///< 付加情報
    };

    public enum GUIState
    {
        Idle,
        Delete,
        MoveUp,
        MoveDown,

        Max
    }
}
