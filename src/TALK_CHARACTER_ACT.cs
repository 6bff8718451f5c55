/// <summary>
/// Talk character actions 0 to 5; MAX_NUM is 6, their count.
/// </summary>
public enum TALK_CHARACTER_ACT
{
    NONE = 0,
    FADE_IN,
    FADE_OUT,
    FLASH,
    BLACK_MASK_START,   // 黒塗り開始(黒塗りはトークフロー終了時までは解除されません)
    BLACK_MASK_END,     // 黒塗り終了(トークフローが終了しても、黒くなったままです。)

    MAX_NUM,

};
