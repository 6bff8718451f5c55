/*
 * Plays an intro text sequence before switching to the Battle scene. The localized message is
 * split into lines, each line gets one text object in a portrait layout and one in a smaller
 * landscape layout, and the lines fade in one after another. OnOpened builds the text objects,
 * starts a quick background fade whose completion starts the line tweens, and begins loading the
 * Battle scene with activation held back. OnUpdateSub waits for the lines to finish or for a touch
 * that speeds them up, then fades out, swaps UI atlases for battle ones and lets the scene
 * activate. OnOrientationChanged decides which layout sits on the GUI layer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class Menu_FirstEvent : EX2D_GUIController
{
    /// <summary>
    /// Set only in the fade's completion callback, and OnUpdateSub does nothing until then, so
    /// without m_Fade the sequence never proceeds.
    /// </summary>
    private bool started = false;

    private const float initialDelay = 1f;
    private const float duration = 0.75f;
    private const float interval = 0.5f;
    private const float skipDuration = 0.75f;
    /// <summary>
    /// Negative so that skipped lines overlap: each one starts duration + interval = 0.75 - 0.7 =
    /// 0.05 seconds after the previous one instead of 1.25 seconds.
    /// </summary>
    private const float skipInterval = -0.7f;
    private bool skipped;

    private const int MAX_LINE_NUM = 15;

    private AsyncOperation async_operation;

    [SerializeField, NullCheck]
    private GameObject m_Fade;

    [SerializeField, NullCheck]
    private Transform m_PortraitTextStartLocator;

    [SerializeField, NullCheck]
    private Transform m_LandscapeTextStartLocator;

    private Camera m_BgCamera;

    [SerializeField, NullCheck]
    private GameObject m_TextPrefab;
	
    private float m_Timer = 0f;

    private List<string> m_PortraitTexts = new List<string>();
    private List<TextMesh> m_PortraitTextMesh = new List<TextMesh>();
    private List<Openingtext> m_PortraitOpeningText = new List<Openingtext>();

    private List<string> m_LandscapeTexts = new List<string>();
    private List<TextMesh> m_LandscapeTextMesh = new List<TextMesh>();
    private List<Openingtext> m_LandscapeOpeningText = new List<Openingtext>();

	private float m_LineMargin = 30f;
	
    public override void OnOpened()
    {
        Singleton<Sounds>.I.FadeOutBGM(0.9f);

        // カメラを取得
        m_BgCamera = GameObject.Find("GUI/GUIBGManager").camera;

        string portraitMessage = GameString.GetString(Message.Common_msg.FIRST_EVENT_MESSAGE);
        // Newlines are turned into backticks before splitting, so either character separates
        // lines; for example "A\nB`C" becomes three lines.
        portraitMessage = portraitMessage.Replace("\n","`");
        m_PortraitTexts.AddRange(portraitMessage.Split('`'));

        string landscapeMessage = GameString.GetString(Message.Common_msg.FIRST_EVENT_MESSAGE);
        landscapeMessage = landscapeMessage.Replace("\n","`");
        m_LandscapeTexts.AddRange(landscapeMessage.Split('`'));

        // 縦・・・・テキストの生成
        for (int i = 0; i < m_PortraitTexts.Count; i++)
        {
            GameObject textObj = Instantiate(m_TextPrefab) as GameObject;

            if (textObj != null)
            {
                var textMesh = textObj.GetComponent<TextMesh>();

                if(textMesh != null)
                {
                    textMesh.transform.position = m_PortraitTextStartLocator.position - Vector3.up * m_LineMargin * i;

                    m_PortraitTextMesh.Add(textMesh);
                    m_PortraitOpeningText.Add(textMesh.GetComponent<Openingtext>());
                }
            }
        }

        // 横・・・・テキストの生成
        for(int i = 0; i < m_LandscapeTexts.Count; i++)
        {
            GameObject textObj = Instantiate(m_TextPrefab) as GameObject;

            if (textObj != null)
            {
                var textMesh = textObj.GetComponent<TextMesh>();
                if(textMesh != null)
                {
                    // Landscape lines use three quarters of the spacing and character size, giving
                    // 30 / 4 * 3 = 22.5 units between lines.
                    textMesh.transform.position = m_LandscapeTextStartLocator.position - Vector3.up * m_LineMargin/4*3f *i;
                    textMesh.characterSize = textMesh.characterSize /4f *3f;

                    m_LandscapeTextMesh.Add(textMesh);
                    m_LandscapeOpeningText.Add(textMesh.GetComponent<Openingtext>());
                }
            }
        }

        if (m_Fade != null)
        {
            // Fades the overlay from transparent to 60% black over 0.1 seconds. Only when that
            // finishes are the lines reset and started fading in.
            iTween.ValueTo(m_Fade.gameObject, iTween.Hash("from", new Color(0f, 0f, 0f, 0f), "to", new Color(0f, 0f, 0f, 0.6f), "time", 0.1f, "onupdate", (System.Action<Color>)((c) => {
                m_Fade.renderer.material.color = c;

            }), "oncomplete", (System.Action)(() =>
            {
                started = true;
                InitializeTexts();
                SetTweenForAllTexts(duration, interval, initialDelay, false);
            })));
        }
		
        base.OnOpened();

        // The Battle scene loads in the background but stays inactive until the fade-out in
        // OnUpdateSub sets allowSceneActivation.
        async_operation = Application.LoadLevelAsync("Battle");
        async_operation.allowSceneActivation = false;
    }

    protected override void OnUpdateSub()
    {
        if (!started)
        {
            return;
        }

        if (m_PortraitOpeningText.Count == 0)
        {
            return;
        }

        // With no touch and no held mouse button, the method waits while any line is still
        // incomplete in both layouts. A line finished in either layout counts as done.
        if (Input.touchCount == 0 && !Input.GetMouseButton(0))
        {
            for (int i = 0; i < m_PortraitOpeningText.Count; i++)
            {
                if (!m_PortraitOpeningText[i].IsComplete && !m_LandscapeOpeningText[i].IsComplete)
                {
                    return;
                }
            }
        }
        else
        {
            // The first frame of a touch restarts the unfinished lines with the fast timing, and
            // the flag keeps later frames from restarting them again.
            if (!skipped)
            {
                SetTweenForAllTexts(skipDuration, skipInterval, 0f, true);
            }

            skipped = true;
        }

        // The timer only runs once every line is done or while the screen is being touched.
        m_Timer += Time.deltaTime;

        // The threshold is (0.05 * line count) + 1 second, so with 10 lines the fade-out starts
        // after 1.5 seconds of counted time. Setting IsFirstBattle inside the branch keeps the
        // fade-out from being started again on later frames.
        if (m_Timer >= (((skipDuration + skipInterval) * m_PortraitTexts.Count) + initialDelay) && !Singleton<DataTransferManager>.I.IsFirstBattle)
        {
            Singleton<Sounds>.I.FadeOutBGM(0.5f);

            Singleton<DataTransferManager>.I.IsFirstBattle = true;
            Singleton<GUIBgManager>.I.FadeOut(() =>
            {
                Singleton<GUIAtlasManager>.I.UnloadAtlases(SceneManager.Scene.UIScene);
                Singleton<GUIAtlasManager>.I.LoadAtlases(SceneManager.Scene.Battle);
                // Atlases are swapped while the screen is faded out, then the preloaded Battle
                // scene is allowed to activate.
                async_operation.allowSceneActivation = true;
            });
        }
    }

    public override void OnOrientationChanged(OrientationManager.Orientation orientation)
    {
        base.OnOrientationChanged(orientation);

        // The layout matching the orientation goes on the GUI layer and the other on Default. The
        // background camera's orthographic size becomes 250 in landscape and 400 otherwise.
        if  (orientation == OrientationManager.Orientation.LANDSCAPE)
        {
            for (int i = 0; i < m_PortraitTextMesh.Count; i++)
            {
                m_PortraitTextMesh[i].gameObject.SetLayer(LayerMaskDef.Default);
            }

            for (int i = 0; i < m_LandscapeTextMesh.Count; i++)
            {
                m_LandscapeTextMesh[i].gameObject.SetLayer(LayerMaskDef.GUI);
            }

            m_BgCamera.orthographicSize = 250f;
        }
        else
        {
            for (int i = 0; i < m_PortraitTextMesh.Count; i++)
            {
                m_PortraitTextMesh[i].gameObject.SetLayer(LayerMaskDef.GUI);
            }

            for (int i = 0; i < m_LandscapeTextMesh.Count; i++)
            {
                m_LandscapeTextMesh[i].gameObject.SetLayer(LayerMaskDef.Default);
            }

            m_BgCamera.orthographicSize = 400f;
        }
    }

    private void InitializeTexts()
    {
        for (int i = 0; i < m_PortraitTexts.Count; i++)
        {
            m_PortraitTextMesh[i].color = new Color(1,1,1,0);
        }
        for (int i = 0; i < m_LandscapeTextMesh.Count; i++)
        {
            m_LandscapeTextMesh[i].color = new Color(1,1,1,0);
        }
        // Applies the current orientation so that only one layout is on the GUI layer before the
        // fade-in starts.
        this.OnOrientationChanged(Singleton<OrientationManager>.I.CurrentMode);
    }

    private void SetTweenForAllTexts(float duration, float interval, float delay, bool stopBefore)
    {
        if (stopBefore)
        {
            for (int i = 0; i < m_PortraitTexts.Count; i++)
            {
                if (m_PortraitOpeningText[i].IsComplete)
                {
                    continue;
                }

                iTween.Stop(m_PortraitTextMesh[i].gameObject);
            }

            for (int i = 0; i < m_LandscapeTextMesh.Count; i++)
            {
                if (m_LandscapeOpeningText[i].IsComplete)
                {
                    continue;
                }

                iTween.Stop(m_LandscapeTextMesh[i].gameObject);
            }
        }

        var countLine = 0;
        for (int i = 0; i < m_PortraitTexts.Count; i++)
        {
            if (m_PortraitOpeningText[i].IsComplete)
            {
                countLine = i;
                continue;
            }

            // テキストの文字をセット
            m_PortraitTextMesh[i].text = m_PortraitTexts[i];

            // 透明状態から徐々に表示していく
            var from = m_PortraitTextMesh[i].color;
            // The tween starts from the line's current colour rather than from transparent. iTween
            // delivers ChangeColor on each step and CompleteChangeColor at the end as messages to
            // the text object.
            iTween.ValueTo(m_PortraitTextMesh[i].gameObject, iTween.Hash(
                "from", from,
                "to", new Color(1.0f, 1.0f, 1.0f, 1.0f),
                "delay", (delay + (duration + interval) * (i - countLine)),
                // 完了までの時間
                "time", duration,
                "onupdate", "ChangeColor",
                "oncomplete", "CompleteChangeColor",
                "oncompletetarget", m_PortraitTextMesh[i].gameObject
            ));
        }

        countLine = 0;
        for (int i = 0; i < m_LandscapeTextMesh.Count; i++)
        {
            if (m_LandscapeOpeningText[i].IsComplete)
            {
                countLine = i;
                continue;
            }

            // テキストの文字をセット
			m_LandscapeTextMesh[i].text = m_LandscapeTexts[i];

            // 透明状態から徐々に表示していく
            var from = m_LandscapeTextMesh[i].color;
            iTween.ValueTo(m_LandscapeTextMesh[i].gameObject, iTween.Hash(
                "from", from,
                "to", new Color(1.0f, 1.0f, 1.0f, 1.0f),
                "delay", (delay + (duration + interval) * (i - countLine)),
                "time", duration,
                "onupdate", "ChangeColor",
                "oncomplete", "CompleteChangeColor",
                "oncompletetarget", m_LandscapeTextMesh[i].gameObject
            ));
        }
    }
}
