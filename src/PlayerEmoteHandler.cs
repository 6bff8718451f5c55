/*
 * Shows emote balloons and sends them over the network. Emote closes the emote selector and shows
 * a balloon over the local player when fewer than three are on screen. In co-op mode it also sends
 * the emote number to other users, with a frame-based rate limit. RecieveEmote shows a received
 * emote over the partner. Both paths build the balloon in ShowEmotionBalloon, which takes its text
 * from GetEmoteMessage and its sprite from GetSpriteName, both keyed on the same message number.
 */
using UnityEngine;

public class PlayerEmoteHandler : Singleton<PlayerEmoteHandler> {

    /// <summary>
    /// Counted in frames, not seconds, because SendEmotion compares it against Time.frameCount.
    /// </summary>
    private const int MIN_SEND_INTERVAL = 30;

    private const string BALLOON_RAUGH_SPRITE = "fukidasih_02";
    private const string BALLOON_AMAZE_SPRITE = "fukidasih_04";
    private const string BALLOON_TENSION_SPRITE = "fukidasih_03";
    private const string BALLOON_SAD_SPRITE = "fukidasih_01";

    private int m_ReceivedFrameCount = 0;
    private int m_LastSendFrameCount = 0;
	
	protected override void Initialize(){}

    public void Emote(int messageNo)
    {
        // エモートを表示する
        var menu = GUIManager.GetMenu<Menu_EmoteSelect>(false);
        menu.Hide();

        var balloonHelper = GUIManager.GetMenu<Menu_FaceInGame>(false).playerBalloonHelper;

        if (balloonHelper != null)
        {
            // Local balloons are capped at three. Past that the emote is not shown locally, but it
            // is still sent in co-op mode.
            if (balloonHelper.NumOfShowingEffects < 3)
            {
                this.ShowEmotionBalloon(balloonHelper, messageNo);
            }
        }

        // send image id to other users.
        if (Singleton<DataTransferManager>.I.CoopMode)
        {
            this.SendEmotion(messageNo);
        }

    }

    private void SendEmotion(int messageNo)
    {
        // Sends only when at least 30 frames have passed since the last send. For example, with
        // the last send at frame 100, a call at frame 125 is dropped silently and one at frame 130
        // goes out. Because m_LastSendFrameCount starts at 0, the first send is accepted once
        // frameCount reaches 30.
        if (MIN_SEND_INTERVAL <= Time.frameCount - m_LastSendFrameCount)
        {
            var e = new Coop_Model_PlayerEmote(messageNo);
            Singleton<ValnetixWebSocket>.I.Send(e);
            m_LastSendFrameCount = Time.frameCount;
        }
    }

    public void RecieveEmote(Coop_Model_PlayerEmote emote)
    {
        if ( emote == null ) return;

        // Received emotes are not counted against the three-balloon cap that Emote applies.
        var balloonHelper = GUIManager.GetMenu<Menu_FaceInGame>(false).partnerBalloonHelper;

        if (balloonHelper != null)
        {
            this.ShowEmotionBalloon(balloonHelper, emote.messageNo);
        }

    }

    private void ShowEmotionBalloon(EmotionBalloonPositionHelper helper, int messageNo)
    {
        // The balloon is created 1000 units below the origin rather than at the helper's position.
        // The helper itself is passed to Play, along with the text, the sprite name and a value of
        // 0.5.
        var balloon = Singleton<EffectManager>.I.CreateEffect(Singleton<EffectManager>.I.EffectParam.EmotionBalloon, Vector3.down * 1000f) as EmotionBalloon;

        balloon.Play(helper, GetEmoteMessage(messageNo), GetSpriteName(messageNo), 0.5f);
    }

    // 画像IDを渡すと吹き出しセリフ文面のキーが取れる
    public string GetEmoteMessage(int messageNo)
    {
        // Numbers 12 to 23 map to EMOTION_13 through EMOTION_24, each one above the message
        // number. Any other number yields null.
        switch (messageNo)
        {
            case 12: return GameString.GetStringInGame(Message.Ingame_msg.EMOTION_13.ToString());
            case 13: return GameString.GetStringInGame(Message.Ingame_msg.EMOTION_14.ToString());
            case 14: return GameString.GetStringInGame(Message.Ingame_msg.EMOTION_15.ToString());
            case 15: return GameString.GetStringInGame(Message.Ingame_msg.EMOTION_16.ToString());
            case 16: return GameString.GetStringInGame(Message.Ingame_msg.EMOTION_17.ToString());
            case 17: return GameString.GetStringInGame(Message.Ingame_msg.EMOTION_18.ToString());
            case 18: return GameString.GetStringInGame(Message.Ingame_msg.EMOTION_19.ToString());
            case 19: return GameString.GetStringInGame(Message.Ingame_msg.EMOTION_20.ToString());
            case 20: return GameString.GetStringInGame(Message.Ingame_msg.EMOTION_21.ToString());
            case 21: return GameString.GetStringInGame(Message.Ingame_msg.EMOTION_22.ToString());
            case 22: return GameString.GetStringInGame(Message.Ingame_msg.EMOTION_23.ToString());
            case 23: return GameString.GetStringInGame(Message.Ingame_msg.EMOTION_24.ToString());
            default: return null;
        }
    }

    // 画像IDを渡すと吹き出し画像のsprite名が取れる
    public string GetSpriteName(int messageNo)
    {
        // Unknown numbers fall back to the same sprite as 12 to 14. A balloon therefore always
        // gets a sprite name, even when GetEmoteMessage returns null.
        switch (messageNo)
        {
            case 12: return BALLOON_RAUGH_SPRITE;
            case 13: return BALLOON_RAUGH_SPRITE;
            case 14: return BALLOON_RAUGH_SPRITE;
            case 15: return BALLOON_SAD_SPRITE;
            case 16: return BALLOON_TENSION_SPRITE;
            case 17: return BALLOON_TENSION_SPRITE;
            case 18: return BALLOON_TENSION_SPRITE;
            case 19: return BALLOON_AMAZE_SPRITE;
            case 20: return BALLOON_SAD_SPRITE;
            case 21: return BALLOON_SAD_SPRITE;
            case 22: return BALLOON_SAD_SPRITE;
            case 23: return BALLOON_TENSION_SPRITE;
            default: return BALLOON_RAUGH_SPRITE;
        }
    }

}
