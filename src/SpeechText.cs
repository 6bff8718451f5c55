/*
 * Types a string into a TextMesh one visible character at a time inside a coroutine, mirroring
 * every step into an optional tag-free shadow TextMesh. The string is first split into single
 * characters and whole angle-bracket tags. During typing a pending closing tag is appended, so
 * partly typed rich text stays balanced. Tags that start with "event" send a message to
 * TargetObject, and tags that start with "wait" pause for the given number of seconds. Holding the
 * mouse button or touching switches to the faster delay. If the object is inactive when SetText is
 * called, the typing is deferred until Update runs.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

public class SpeechText : MonoBehaviour
{
    private string m_Text;
    private Action m_OnComplete;
    private OnTyped m_OnTyped;
    /// <summary>
    /// Set when SetText asks for animation on an inactive object; Update starts the coroutine and
    /// clears it.
    /// </summary>
    private bool m_SetTextRequested;

    // TextMesh
    private TextMesh m_TextMesh;
    public TextMesh ShadowTextMesh;

    // Typing Speed
    public float TypeTime = 0.2f;
    public float TypeTimeSkip = 0.1f;

    public Color ShadowColor = Color.gray;

    private GameObject m_TargetObject;

    /// <summary>
    /// charList holds every token in order; tagList holds only the tags, also in order, with their
    /// index used as an opening/closing pair position.
    /// </summary>
    private List<string> tagList = new List<string>();
    private List<string> charList = new List<string>();

    public void Awake()
    {
        m_TextMesh = GetComponent<TextMesh>();
    }

    public void Clear()
    {
        // Stops any typing already running, so a new SetText never overlaps an old one.
        StopAllCoroutines();

        m_SetTextRequested = false;

        m_Text = string.Empty;
        m_OnComplete = null;
        m_OnTyped = null;

        if (m_TextMesh != null)
        {
            m_TextMesh.text = string.Empty;
        }

        charList.Clear();
        tagList.Clear();
    }

    public void SetText(string text, Action OnComplete, OnTyped onTyped = null, bool withAnimation = true)
    {
        Clear();

        m_Text = text;
        m_OnComplete = OnComplete;
        m_OnTyped = onTyped;

        if (withAnimation == true)
        {
            if (gameObject.activeInHierarchy == true)
            {
                StartCoroutine(UpdateText(m_Text, m_OnComplete, m_OnTyped));
            }
            else
            {
                // Update does not run while the object is inactive, so typing begins on the first
                // frame after it becomes active.
                m_SetTextRequested = true; // set text in Update next frame
            }
        }
        else
        {
            // Without animation the full text, tags included, is shown at once and OnComplete
            // fires immediately.
            m_TextMesh.text = text;
            SetShadowText(text ?? string.Empty);
            if (OnComplete != null)
            {
                OnComplete();
            }
        }
    }

    private void Update()
    {
        if (m_SetTextRequested == true)
        {
            StartCoroutine(UpdateText(m_Text, m_OnComplete, m_OnTyped));

            m_SetTextRequested = false;
        }
    }
    
    IEnumerator UpdateText(string text, Action OnComplete, OnTyped onTyped = null)
    {
        if (text != null && text.Length > 0)
        {
            // One TypeTime delay passes before the first character appears.
            yield return new WaitForSeconds(TypeTime);

            string type = "";
            var characters = text.ToList().GetEnumerator();

			
			// Tokenises the text; for example "a<b>c</b>" gives charList [a, <b>, c, </b>] and
			// tagList [<b>, </b>].
			while (characters.MoveNext())
			{
				var character = characters.Current;
				// if tag is next, ignore normal character and make full tag.
				type = string.Empty;
				if (character == '<')
				{
					type += character;
					while (character != '>')
					{
						// A '<' with no closing '>' collects everything to the end of the string
						// as one tag.
						if (!characters.MoveNext())
						{
							break;
						}
						character = characters.Current;
						type += character; // + proceeded by tag.
					}
					charList.Add(type);
					tagList.Add(type);
				}
				else
				{
					charList.Add(character + string.Empty);
				}
			}

            var charListLike = charList.ToList().GetEnumerator();

            int parsingTagValue = 0; // parsing between tagList[parsingTagValue] and tagList[parsingTagValue + 1].
            string nextTag = null;
            List<string> currentTextBuffer = new List<string>();

            float ignoredTime = 0;

            while (charListLike.MoveNext())
            {
                var currentChar = charListLike.Current;
                // The tag text minus "<event" and ">" is the message name; the next token is
                // skipped and the tag index moves on by two.
                if(currentChar.StartsWith("<event")) //  ignore time
                {
                    var args = currentChar.Replace("<event", string.Empty).Replace(">", string.Empty);
                    TargetObject.SendMessage(args, SendMessageOptions.DontRequireReceiver);

                    charListLike.MoveNext(); //ignore tag
                    parsingTagValue += 2;
                }
                else if (currentChar.StartsWith("<wait"))
                {
                    var args = currentChar.Replace("<wait", string.Empty).Replace(">", string.Empty);
                    Debug.Log("EVENTARG : " + args);
                    
                    // For example "<wait1.5>" pauses 1.5 seconds; invariant culture keeps '.' as
                    // the decimal point, and a value that does not parse throws and ends the
                    // coroutine.
                    yield return new WaitForSeconds(float.Parse(args, CultureInfo.InvariantCulture));

                    charListLike.MoveNext(); //ignore tag
                    parsingTagValue += 2;
                }
                else
                {
                    if (parsingTagValue < tagList.Count)
                    {
                        // A token equal to the next expected tag advances the pair index. After an
                        // opening tag at an even index, the tag after it is remembered as nextTag;
                        // after a closing tag, nextTag is cleared.
                        if (currentChar == tagList[parsingTagValue])
                        {
                            //Parsing Between '<' and '>' Pass this Section
                            if (parsingTagValue % 2 == 1)
                            {
                                nextTag = null;
                            }
                            //Parsing Beginning of the '<'' Start Parsing
                            else if (parsingTagValue < tagList.Count - 1)
                            {
                                nextTag = tagList[parsingTagValue + 1];
                            }
                            //Parsing Ending of the '>' End Parsing
                            else
                            {
                                nextTag = null;
                            }

                            currentTextBuffer.Add(currentChar);
                            parsingTagValue++;
                        }
                        else
                        {
                            currentTextBuffer.Add(currentChar);
                        }
                    }
                    else
                    {
                        currentTextBuffer.Add(currentChar);
                    }

                    if (nextTag != null)
                    {
                        // With "a<b>c</b>", after "c" is typed the mesh shows "a<b>c</b>", so the
                        // bold span renders before its real closing tag is reached.
                        m_TextMesh.text = string.Concat(string.Join(string.Empty, currentTextBuffer.ToArray()), nextTag); // '>' (yet..) Attached
                    }
                    else
                    {
                        m_TextMesh.text = string.Join(string.Empty, currentTextBuffer.ToArray()); // Attach '>'
                    }

                    SetShadowText(m_TextMesh.text);

                    if (onTyped != null)
                    {
                        onTyped(m_TextMesh);
                    }

                    var delay = TypeTime;
                    // Any held mouse button 0 or active touch uses TypeTimeSkip for this
                    // character.
                    if (Input.GetMouseButton(0) == true || Input.touchCount > 0)
                    {
                        delay = TypeTimeSkip;
                    }

                    // Frame time left over after a wait can pay for later characters. With delay
                    // 0.1 and a 0.25 frame, the next two characters appear without waiting (0.25
                    // to 0.15 to 0.05) and the third waits again.
                    if (ignoredTime < delay)
                    {
                        yield return new WaitForSeconds(delay);
                        ignoredTime = Time.deltaTime;
                    }
                    else
                    {
                        ignoredTime = ignoredTime - delay;
                    }
                }
            }

            if (OnComplete != null)
            {
                OnComplete();
            }
            // Fresh lists replace the used tokens, so a later SetText starts with no leftover
            // tags.
            tagList = new List<string>();
            charList = new List<string>();
        }
        else if (OnComplete != null)
        {
            OnComplete();
        }
    }

    void SetShadowText(string text)
    {
        if (ShadowTextMesh != null)
        {
            // Removes every <...> span; for example "<color=red>Hi</color>" gives "Hi", which is
            // then wrapped in ShadowColor.
            var shadow = Regex.Replace(text, "<[^>]*>", string.Empty);
            ShadowTextMesh.text = "<color=" + HTMLColorCode(ShadowColor) + ">" + shadow + "</color>";
        }
    }

    /// <summary>
    /// Channels are truncated, not rounded: Color.gray (0.5, 0.5, 0.5, 1) gives 127, 127, 127, 255,
    /// which is "#7F7F7FFF".
    /// </summary>
    public string HTMLColorCode(Color color)
    {
        // Each channel is printed as two hex digits, e.g. 8 gives "08".
        return "#" + ((int)(color.r * 255)).ToString("X2") + ((int)(color.g * 255)).ToString("X2") + ((int)(color.b * 255)).ToString("X2") + ((int)(color.a * 255)).ToString("X2");
    }

    public GameObject TargetObject 
    {  
        get 
        { 
            return m_TargetObject; 
        } 
        set 
        { 
            m_TargetObject = value; 
        } 
    }
}
