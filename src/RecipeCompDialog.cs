/*
 * A dialog with one forward button that scales in and out with iTween. OnOpenWithAction stores the
 * forward and back actions and the title, hides the background and collapses the scale to zero
 * before opening. OnOpened lays out the button and scales the dialog up, calling the base OnOpened
 * only when that tween ends. Pressing forward makes onForward the action to run after the closing
 * tween. With neither action set, any click or touch closes the dialog.
 */
using UnityEngine;

public class RecipeCompDialog : EX2D_GUIController {

    // ボタン
    [SerializeField] EX2D_Button forwardButton;

    // タイトル・名前
    [SerializeField] TextMesh titleText;

    // 背景
    [SerializeField] exSprite bg;

    // ボタンオリジナルの位置
    Vector3 originForwardPos = Vector3.zero;

    // 閉じた後の処理を行う
    System.Action onForward = null;
    System.Action onBack = null;
    System.Action onClose = null;

    /// <summary>
    /// ボタンが押された時のコールバック
    /// </summary>
    public override void OnButtonPressed(EX2D_Button iButton) {
        Debug.Log("Button Pressed " + iButton.name);

        // 決定
        if (iButton.name == forwardButton.name) {
            // onForward becomes the close action; when onForward is null, any existing onClose is
            // kept.
            onClose = onForward ?? onClose;
            Close();
        }

        // Clearing both actions after any press also lets OnUpdateSub close the dialog on the next
        // click or touch.
        onForward = null;
        onBack = null;
    }

    protected override void OnUpdateSub() {
        if (GetState() == State.Opened && onForward == null && onBack == null) {
            if (Input.GetMouseButtonUp(0) || Input.touchCount > 0) {
                Close();
            }
        }
    }

    /// <summary>
    /// 開く（アクション設定用）
    /// </summary>
    public void OnOpenWithAction(System.Action onForward = null, System.Action onBack = null, string title = null, string description = null) {
        // Records the button's layout position on first use; a zero vector is read as "not yet
        // captured".
        if (originForwardPos == Vector3.zero) {
            originForwardPos = forwardButton.transform.localPosition;
        }

        if (bg) { bg.renderer.enabled = false; }
        transform.localScale = Vector3.zero;

        this.onForward = onForward;
        this.onBack = onBack;
        this.titleText.text = title;

        base.Open();
    }

    public override void OnOpened() {

        ResetButtonPosition();

        if (onForward == null) { forwardButton.gameObject.SetActive(false); }
        else { forwardButton.gameObject.SetActive(true); }

        if (onBack == null) {
            // Subtracting its own x moves the button to x = 0, which centres it when there is no
            // back action.
            forwardButton.transform.localPosition = Vector3Utils.AddX(forwardButton.transform.localPosition, -forwardButton.transform.localPosition.x);
        }

        if (bg) { bg.renderer.enabled = true; }
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeOutBack, "time", 0.2f, "oncomplete", (System.Action)(() => {
            base.OnOpened();
        })));
    }

    public override void Close(string animationName = "None") {

        if (bg) { bg.renderer.enabled = false; }
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "easetype", iTween.EaseType.easeOutBack, "time", 0.2f, "oncomplete", (System.Action)(() => {
            // Restores the stored button position and visibility before the close callback, so the
            // next open starts from the same layout.
            ResetButtonPosition();
            OnClosed();

            // The close action runs once and is then cleared.
            if (onClose != null) {
                onClose();
                onClose = null;
            }
        })));
    }

    void ResetButtonPosition() {
        forwardButton.transform.localPosition = originForwardPos;
        forwardButton.gameObject.SetActive(true);
    }

}
