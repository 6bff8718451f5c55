/*
 * Counts a two-digit combo number up one value at a time on sprite-animation frames, playing the
 * "start" bone animation at each step. It then shrinks the digits back, plays "end", and hides the
 * animation. Start caches the sprites and their parent, and must run before ShowCombo or
 * HideCombo. ShowCombo restarts the count coroutine unless IsLock was set true. HideCombo sets the
 * digits' scale to zero and stops everything. While the animation plays, Update copies one entry
 * of the bone animation's color table onto both digits every frame.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 通常コンボ時のカウント数字を制御
/// </summary>
public class ComboNumObject : MonoBehaviour {
    [SerializeField]
    private float countSpeed;//カウントアップする速度
    [SerializeField]
    private exSpriteAnimation num_1sDigits;//1の位の数値
    [SerializeField]
    private exSpriteAnimation num_10sDigits;//10の位の数値
    private exSprite s1sDigits;
    private exSprite s10sDigits;

    Transform numParent;//数値の親
    [SerializeField]
    GameObject comboAnimation;
    SmoothMoves.BoneAnimation bone;

    bool is_lock;

    // Use this for initialization
    void Start() {
        num_1sDigits.GetComponent<exSprite>().renderCamera = Singleton<GUIManager>.I.GUICamera;
        num_10sDigits.GetComponent<exSprite>().renderCamera = Singleton<GUIManager>.I.GUICamera;
        s1sDigits = num_1sDigits.GetComponent<exSprite>();
        s10sDigits = num_10sDigits.GetComponent<exSprite>();
        numParent = s1sDigits.transform.parent;
        bone = comboAnimation.GetComponent<SmoothMoves.BoneAnimation>();
        comboAnimation.SetActive(false);
    }

    public void ShowCombo(int fromCount, int toCount) {
        if (is_lock) {
            return;
        }
        Debug.Log("ShowCombo");
        // Stopping first makes a new call cut off a count still running instead of running two at
        // once.
        StopAllCoroutines();
        StartCoroutine(ShowComboImpl(fromCount, toCount));
    }

    public void HideCombo() {
        numParent.localScale = Vector3.zero;
        comboAnimation.animation.Stop();
        comboAnimation.SetActive(false);
        StopAllCoroutines();
    }

    IEnumerator ShowComboImpl(int fromCount, int toCount) {
        // ステート開始処理。
        comboAnimation.SetActive(true);
        // Digits start enlarged at 1.5 and are tweened back to 1 after the count. Any scale tween
        // still running on the parent is stopped first.
        numParent.localScale = Vector3.one * 1.5f;
        iTween.Stop(numParent.gameObject);
        s1sDigits.color = Color.white;
        s1sDigits.Commit();
        s10sDigits.color = Color.white;
        s10sDigits.Commit();

        // Shows every value after fromCount up to and including toCount, waiting countSpeed
        // seconds after each. If toCount is not greater than fromCount, the loop is skipped and
        // only the shrink and end animation run.
        for (int i = fromCount + 1; i < toCount + 1; i++) {
            comboAnimation.animation.Play("start");
            // For 23 this gives ones digit 3 and tens digit 2. Values below 10 leave the tens
            // digit at 0, which hides its sprite.
            int _1sDigits = i % 10;
            int _10sDigits = 0;
            if (i >= 10) {
                _10sDigits = (int)Mathf.Ceil(i / 10);
            }
            num_1sDigits.SetFrame(num_1sDigits.defaultAnimation.name, _1sDigits);
            num_1sDigits.Resume();

            if (_10sDigits > 0) {
                num_10sDigits.renderer.enabled = true;
                num_10sDigits.SetFrame(num_10sDigits.defaultAnimation.name, _10sDigits);
                num_10sDigits.Resume();
            } else {
                num_10sDigits.renderer.enabled = false;
            }

            yield return new WaitForSeconds(countSpeed);
        }

        iTween.ScaleTo(numParent.gameObject, iTween.Hash(
            "scale", Vector3.one,
            "easetype", iTween.EaseType.easeOutQuint,
            "time", 0.1f
        ));
        yield return new WaitForSeconds(0.1f);
        comboAnimation.animation.Play("end");
        // Waits frame by frame until "end" stops, then deactivates the animation object.
        while (comboAnimation.animation.isPlaying) {
            yield return null;
        }
        comboAnimation.SetActive(false);
    }

    private void Update() {
        if (comboAnimation.animation.isPlaying) {
            s1sDigits.color = bone.mColors[20];
            s1sDigits.Commit();
            s10sDigits.color = bone.mColors[20];
            s10sDigits.Commit();
        }
    }

    public bool IsLock {
        set { is_lock = value; }
    }
}
