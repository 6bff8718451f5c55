/*
 * Shows a floating signed number, such as +2, at a world position and keeps its front text turned
 * along the battle camera's forward direction. After a tween ends, it hides the number and runs a
 * callback. Initialize must run before Show. Initialize stores the camera and the callback, and
 * turns the renderers back on after OnComplete turned them off, so one instance can be shown
 * again.
 */
using UnityEngine;

/// <summary>
/// +2のように表示されるエフェクトの制御
/// </summary>
public class ComboDownNumber : MonoBehaviour {
    [SerializeField]
    private GameObject m_comboDownRoot;
    [SerializeField]
    private TextMesh m_comboDownText;
    [SerializeField]
    private TextMesh m_comboDownTextShadow;
    NewBattleCamera m_cam;//カメラ
    System.Action m_onComplete;//完了後

    public void Initialize(Vector3 _pos,float _no,
                           System.Action _onComplete) {
        m_cam = Singleton<BattleManager>.I.BattleCamera;
        m_comboDownRoot.transform.position = _pos;
        // Positive values get a leading plus and zero or negatives get none. The value is
        // truncated toward zero, so 2.7 shows +2 and -1.5 shows -1.
        string str = ((0 < _no) ? "+" : string.Empty) + ((int)_no).ToString();
        m_comboDownText.text = str;
        m_comboDownTextShadow.text = str;
        m_onComplete = _onComplete;

        foreach (Renderer renderer in m_comboDownRoot.GetComponentsInChildren<Renderer>()) {
            renderer.enabled = true;
        }
    }

    public void Show(bool isUp) {
        Vector3 localPos = m_comboDownRoot.transform.localPosition;
        //移動させる
        iTween.MoveTo(m_comboDownRoot.gameObject, iTween.Hash("position", localPos,
                                                 "islocal", true,
                                                 "time", 0.55f,
                                                 "easetype", iTween.EaseType.easeOutCubic,
                                                 "oncomplete", "OnComplete",
                                                 "oncompletetarget", this.gameObject));
    }

    /// <summary>
    /// Only the front text is turned; the shadow text keeps its rotation. Nothing turns until
    /// Initialize has stored the camera.
    /// </summary>
    void LateUpdate() {
        if (m_cam != null) {
            //カメラの向きを下の文字に反映。
            m_comboDownText.transform.rotation = Quaternion.LookRotation(m_cam.transform.forward);
        }
    }

    /// <summary>
    /// iTween calls this by the name given as "oncomplete" in Show, so renaming it would stop the
    /// hide and the callback.
    /// </summary>
    void OnComplete() {
        foreach (Renderer renderer in m_comboDownRoot.GetComponentsInChildren<Renderer>()) {
            renderer.enabled = false;
        }
        //終了したら後の処理実行
        if (m_onComplete != null) {
            m_onComplete();
        }
    }
}
