/*
 * Animates a TextMesh by appending a cycling number of dots to its text each interval, from none
 * up to maxCount and back to none. StartBlink records the current text as the base and restarts
 * the loop. Disabling the object stops the loop and restores that base text, as destroying it
 * does.
 */
using UnityEngine;
using System.Collections;

public class TextBlinkEllipsis : MonoBehaviour
{
    //**********************************************
    // シリアライズ
    //**********************************************
    #region SERIALIZE
    [SerializeField]
    private TextMesh textMesh;

    [SerializeField]
    private bool playAutomatically = false;

    [SerializeField]
    private int maxCount;

    [SerializeField]
    private float interval;
    #endregion

    //********************************************************************************
    // メンバ変数
    //********************************************************************************
    #region MEMBER VARIABLE
    private int currentCount = 0;

    private string baseText;
    #endregion

    //********************************************************************************
    // ロジック
    //********************************************************************************
    #region LOGIC
    void Start()
    {
        // When enabled at startup, both OnEnable and Start call StartBlink; the second call stops
        // the first coroutine, so only one loop runs.
        if (playAutomatically)
        {
            StartBlink();
        }
    }

    void OnEnable()
    {
        if (playAutomatically)
        {
            StartBlink();
        }
    }

    void OnDisable()
    {
        StopAllCoroutines();
        if (baseText != null) textMesh.text = baseText;
    }
    void OnDestroy()
    {
        if (baseText != null) textMesh.text = baseText;
    }

    public void StartBlink()
    {
        StopAllCoroutines();
        baseText = textMesh.text;
        StartCoroutine(BlinkCoroutine());
    }

    IEnumerator BlinkCoroutine()
    {
        while (true)
        {
            string tmp = baseText;
            for (int i = 0; i < currentCount; i++)
            {
                tmp += ".";
            }
            textMesh.text = tmp;

            // With maxCount 3 the dot counts go 0, 1, 2, 3, 0; the counter is not reset on
            // restart, so a new run continues where the last one stopped.
            currentCount = ++currentCount > maxCount ? 0 : currentCount;

            yield return new WaitForSeconds(interval);
        }
    }
    #endregion
}
