//-----------------------------------------------------
// iPhone Keyboard のラッパースクリプト
//-----------------------------------------------------
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using System;
using System.Collections.Generic;


//-----------------------------------------------------
// iPhone Keyboard のラッパー
//-----------------------------------------------------
public class Keyboard : MonoBehaviour
{
	//-----------------------------------------------------
	//!	OpenInfo
	//-----------------------------------------------------
	[System.Serializable]
	public class OpenInfo
	{
		/// <summary>
		/// Passed to iPhoneKeyboard.Open together with secure.
		/// </summary>
		public iPhoneKeyboardType	type;
		public bool					secure;
		/// <summary>
		/// Close cuts the text to this many characters; the default of 1 keeps a single character.
		/// </summary>
		public int					text_length_max		= 1;
        /// <summary>
        /// Display-only limit: 0 turns it off, and it applies only when it is smaller than the text
        /// length.
        /// </summary>
        public int                  text_trimming_size  = 0;
	}

	public enum RESULT
	{
		/// <summary>
		/// Close always reports SUCCESS.
		/// </summary>
		ERROR_SPACE_ONLY	= -1,
		SUCCESS				= 1,
	}


	public OpenInfo	info;
	public string	InputText;
	System.Action<RESULT,string>	m_OnCompleteHandle;

	TextMesh m_cachedTextMesh;

	public void Start()
	{
		// Caches the first child TextMesh, inactive children included.
		TextMesh[] texts = GetComponentsInChildren<TextMesh>(true);
		if (texts != null && texts.Length > 0) {
			m_cachedTextMesh = texts[0];
		}
	}


	public void Open( System.Action<RESULT,string> onCompleteHandle )
	{
		// The handler is fired once by Close and then cleared.
		m_OnCompleteHandle = onCompleteHandle;

		StartCoroutine(InputInviteCode());
	}

	private IEnumerator InputInviteCode()
	{
		// Opens with the current InputText and polls at each frame end until the keyboard reports
		// done.
		var key = iPhoneKeyboard.Open(InputText, info.type, false, false, info.secure);
		
		while (!key.done) 
		{
			yield return new WaitForEndOfFrame();
		}

		Close(key.text);
	}

    /// <summary>
    /// At the first surrogate it removes two chars, inserts newValue there and rescans from the
    /// start, so every pair is handled. With an empty newValue, all pairs are dropped.
    /// </summary>
    private string ReplaceSurrogateChar(string source, string newValue)
    {
        for (int i = 0; i < source.Length; i++)
        {
            if (char.IsSurrogate(source, i))
            {
                source = source.Remove(i, 2); //対理とサロゲートペアを削除する
                source = source.Insert(i, newValue); //削除した場所に新しい文字列を挿入する
                return ReplaceSurrogateChar(source, newValue);
            }
        }
        return source;
    }

	public void Close(string text)
	{
		// Trimming, quote removal and surrogate removal happen before truncation, so the length
		// limit counts the cleaned text.
		text = text.Trim();
		text = text.Replace( "\"", string.Empty );
        text = ReplaceSurrogateChar(text, string.Empty);
        text = text.Substring(0, Mathf.Min(text.Length, info.text_length_max));

		RESULT result = RESULT.SUCCESS;

		InputText = text;

		if ( m_cachedTextMesh!=null ) {
			// Secure input shows one asterisk per character.
			m_cachedTextMesh.text = info.secure ? new string('*', text.Length) : InputText;
		}

		//文字列のトリミングサイズが長さを超えている場合出力を省略する
		if(0 < info.text_trimming_size && info.text_trimming_size < text.Length)
		{
			// Trimming size 5 with a text of length 8 shows the first 4 characters plus "…", 5
			// characters in all.
			m_cachedTextMesh.text = m_cachedTextMesh.text.Substring(0, info.text_trimming_size-1);
			m_cachedTextMesh.text += "…";
		}

		if ( m_OnCompleteHandle!=null ) {
			m_OnCompleteHandle( result, text );
			m_OnCompleteHandle = null;
		}
	}

	public bool IsEmpty()
	{
		// Reads the displayed text, not InputText.
		return (m_cachedTextMesh.text.Length == 0);
	}

	public bool IsCheckLength()
	{
		return (m_cachedTextMesh.text.Length == 0);
	}

	/// <summary>
	/// Returns true when the length lies outside [min, max]; max -1 means exactly min. With min 4,
	/// length 3 gives true and length 4 gives false.
	/// </summary>
	public bool CheckLength(int min,int max = -1)
	{
		if (max == -1) {
			max = min;
		}

		return (! (min <= m_cachedTextMesh.text.Length && (m_cachedTextMesh.text.Length) <= max)) ? true : false;
	}

	public bool CheckAlpabet()
	{
		// The whole displayed text must be ASCII letters, digits or underscores; an empty text
		// matches.
		return Regex.IsMatch(m_cachedTextMesh.text, @"^[a-zA-Z0-9_]*$");
	}

	public string GetText()
	{
		return InputText;
	}

	public void SetText( string text )
	{
		// Finds the TextMesh if Start has not run yet.
		if ( m_cachedTextMesh==null ) {
			TextMesh[] texts = GetComponentsInChildren<TextMesh>(true);
			if (texts!=null && texts.Length>0) {
				m_cachedTextMesh = texts[0];
			}
		}
		m_cachedTextMesh.text = text;
	}

	public void Clear()
	{
		// Looks up the first child TextMesh again instead of using the cache.
		TextMesh tm = GetComponentsInChildren<TextMesh>(true)[0];

		if ( tm!=null ) {
			tm.text = string.Empty;
		}
		InputText = string.Empty;
	}
}
