/*
 * A GUI controller layer can block input to every other menu while it is open. With InputModal
 * set, Open records the enabled flag of each other active menu in GUIManager's MenuDict and
 * disables it, and Close restores those flags. ShowLayer moves shared objects under this layer and
 * points shared buttons at it, updates the face panel and black sheet, then opens with
 * OpenAnimationName. DismissLayer gives the shared items back to the parent controller and closes,
 * and ReactiveLayer reapplies face and sheet before the OnReactive hook.
 */
using UnityEngine;
using System.Collections.Generic;

public class EX2D_GUILayer : EX2D_GUIController
{
    /// <summary>
    /// When true, Open disables every other active registered menu until Close restores them.
    /// </summary>
    public bool InputModal = false;

    // 顔を表示させる設定
    [SerializeField]
    private ShowFaceType m_ShowFace = ShowFaceType.KEEP;
    // 黒幕の設定
    [SerializeField]
    private bool m_UseSheet = false;
    // 親(外部)コントローラー
    [SerializeField]
    private EX2D_GUIController m_ParentGUIController = null;

    // 共有アイテム
    [SerializeField]
    private List<EX2D_Button> m_LayerSharedButtons;
    /// <summary>
    /// Null entries in either shared list are skipped both when showing and dismissing.
    /// </summary>
    [SerializeField]
    private List<Transform> m_LayerSharedObjects;

    // 操作キャンセルしたパネル
    private Dictionary<EX2D_GUIController, bool> m_PanelControlStatuses = new Dictionary<EX2D_GUIController, bool>();

    // アニメーション名の取得
    protected virtual string OpenAnimationName { get { return "None"; } }
    /// <summary>
    /// Both default to "None", the same name DismissLayer passes for an immediate close.
    /// </summary>
    protected virtual string CloseAnimationName { get { return "None"; } }
    //タイトルボタンラベルの設定
    protected virtual Message.Common_msg TitleMessageKey { get { return Message.Common_msg.MAX_NUM; } }

    public override void Open(string animationName)
    {

        base.Open(animationName);

        // Cleared first because CheckInputModal uses Dictionary.Add, which throws if a panel is
        // already recorded.
        m_PanelControlStatuses.Clear();

        // 入力モーダル
        CheckInputModal();

        // Set after CheckInputModal, which skips this layer, so its own flag is never recorded or
        // restored.
        ControllerEnabled = true;
        PlayOpenAnimation(animationName);
    }

    // コントローラーの操作無効化チェック
    public void CheckInputModal()
    {
        if (InputModal)
        {
            foreach (KeyValuePair<string, EX2D_GUIController> Data in GUIManager.I.MenuDict)
            {
                if (this == Data.Value)
                {
                    continue;
                }

                // 起動中のパネル
                if (Data.Value.gameObject.activeSelf)
                {
                    // Example: with menus A active and enabled and B inactive, only A is stored as
                    // true and disabled; B keeps its state.
                    m_PanelControlStatuses.Add(Data.Value, Data.Value.ControllerEnabled);

                    Data.Value.ControllerEnabled = false;
                }
            }
        }
    }

    public void ResetInputModal()
    {
        // Each panel gets back its saved flag, so one that was already disabled stays disabled;
        // after the clear a second call does nothing.
        foreach (KeyValuePair<EX2D_GUIController, bool> Data in m_PanelControlStatuses)
        {
            Data.Key.ControllerEnabled = Data.Value;
        }

        m_PanelControlStatuses.Clear();
    }

    public override void Close(string animationName)
    {
        ResetInputModal();

        base.Close(animationName);
    }

    // Escapeキーの処理をパネルに任せている。
    public override void OnEscape()
    {
        PopLayer(null);
    }

    // 顔の表示を更新
    protected void UpdateFace()
    {
        // KEEP has no case, so the face panel is left as it is.
        switch (m_ShowFace)
        {
            case ShowFaceType.YES:
                // YES opens the face panel only when it is not already Opened.
                if (GUIManager.GetMenu<Menu_Face>(false).GetState() != State.Opened)
                {
                    GUIManager.GetMenu<Menu_Face>(false).OpenPanel("None", true);
                }
                break;

            case ShowFaceType.NO:
                GUIManager.GetMenu<Menu_Face>(false).Close("None");
                break;
        }
    }

    // 黒幕の表示を更新
    private void UpdateBlackSheet()
    {
        if (m_UseSheet)
        {
            Vector3 pos = transform.position;
            pos.z += 0.5f;   // 一応レイヤーからカメラより遠い位置に設置されている。念のためPopupより少し手前くらいに配置
            // The sheet takes this layer's GameObject layer and sits half a unit further along z.
            Singleton<BlackSheet>.I.gameObject.layer = gameObject.layer;
            Singleton<BlackSheet>.I.gameObject.SetActive(true);
            Singleton<BlackSheet>.I.SetPosition(pos);
        }
        else
        {
            // A layer without the sheet hides the shared one, including a sheet left on by another
            // layer.
            Singleton<BlackSheet>.I.gameObject.SetActive(false);
        }
    }

    public void ShowLayer()
    {
        // 共有オジェクト
        foreach (Transform layerObj in m_LayerSharedObjects)
        {
            if (layerObj != null)
            {
                // Reparenting makes the shared objects follow this layer's transform.
                layerObj.parent = transform;
            }
        }

        // 共有ボタン
        foreach (EX2D_Button layerBtn in m_LayerSharedButtons)
        {
            if (layerBtn != null)
            {
                layerBtn.CallBackClass = gameObject;
            }
        }

        // Face and sheet are updated before Open starts the animation.
        UpdateFace();
        UpdateBlackSheet();
        Open(OpenAnimationName);
    }

    // パネルを閉じる。immediately = trueで即時に閉じる。
    public void DismissLayer(bool immediately = false)
    {
        // 共有オジェクト
        foreach (Transform layerObj in m_LayerSharedObjects)
        {
            // Null entries are skipped as in ShowLayer; a missing parent controller
            // throws before the layer closes.
            if (layerObj != null)
                layerObj.parent = m_ParentGUIController.transform;
        }

        // 共有ボタン
        foreach (EX2D_Button layerBtn in m_LayerSharedButtons)
        {
            if (layerBtn != null)
                layerBtn.CallBackClass = m_ParentGUIController.gameObject;
        }

        if (immediately)
        {
            Close("None");
        }
        else
        {
            Close(CloseAnimationName);
        }
    }

    public void DismissLayerImmediately()
    {
        DismissLayer(true);
    }

    // 再訪問
    public void ReactiveLayer()
    {
        UpdateFace();
        UpdateBlackSheet();

        OnReactive();
    }

    // 親コントローラー取得
    public EX2D_GUIController ParentGUIController
    {
        get { return m_ParentGUIController; }
    }

    // 親コントローラー設定
    public void SetParentController(EX2D_GUIController parent)
    {
        // Needed before DismissLayer, which reads the parent's transform and GameObject.
        m_ParentGUIController = parent;
    }



    protected void NotifyHomeButtonClicked(EX2D_Button iButton)
    {
        // Unity object truthiness skips a missing or destroyed parent; the button is reported as
        // touched, then pressed.
        if (ParentGUIController)
        {
            ParentGUIController.OnButtonTouched(iButton);
            ParentGUIController.OnButtonPressed(iButton);
        }
    }

    // 再訪問時の処理
    protected virtual void OnReactive()
    {
    }

    private enum ShowFaceType
    {
        KEEP = 0,
        YES = 1,
        NO = 2,
    }
}
