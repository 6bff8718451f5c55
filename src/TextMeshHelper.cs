/*
 * Fills a TextMesh with text looked up from a key through GameString, and can draw a shadow copy
 * beneath it. Awake caches the mesh and its starting character size, applies the color and loads
 * the key's text. OnEnable reloads that text unless IsDynamic is set. Key lookups, the text setter
 * and SetKey all end in SetText, which applies the color and inserts line breaks. SetText then
 * writes the mesh and, with IsShadow, copies the text and font settings onto a child named Shadow.
 */
using UnityEngine;

/// <summary>
/// Text mesh helper.
/// </summary>
public class TextMeshHelper : MonoBehaviour
{
	/// <summary>
	/// Cached in Awake; the text getter also fetches it if it is read before then.
	/// </summary>
	TextMesh m_TextMesh;
	
	public bool IsShadow;	// 影付きかどうか
	
	/// <summary>
	/// Name of a Message.Common_msg member. When AdjustLocalizeSize is on it is also passed to
	/// Enum.Parse, which throws on a name that is not a member.
	/// </summary>
	public string KeyString;

	/// <summary>
	/// Shadow child object, found or created on the first SetText with IsShadow and reused after
	/// that.
	/// </summary>
	[SerializeField] GameObject m_ShadowTextMesh;

	/// <summary>
	/// 動的に文字列を適用するか
	/// </summary>
	public bool IsDynamic;

	/// <summary>
	/// エディットした際にローカライズサイズを変更するか
	/// </summary>
	public bool AdjustLocalizeSize;

	/// <summary>
	/// When true, Awake and every SetText push Color onto the mesh, so a color set directly on the
	/// TextMesh is overwritten.
	/// </summary>
	[SerializeField] bool IsColor = true;
	public Color Color = Color.white;
	public Color ShadowColor = Color.black;
	public Vector2 ShadowOffset = new Vector2(1.0f, -1.0f);
	/// <summary>
	/// Above zero, SetText breaks lines with GameString.InsertNewLineAuto using this count and
	/// ignores any TextWordWrapper.
	/// </summary>
	public int IsAutoNewLineCount;

	Vector3 m_ShadowOffset = new Vector3(1.0f, -1.0f, 0.1f);
	
	/// <summary>
	/// Resizing always scales from this value rather than from the current size, so repeated
	/// updates do not compound.
	/// </summary>
	float m_baseCharacterSize;
	
	public Color color
	{
		get
		{
			return Color;
		}
		set
		{
			Color = value;			
			// Writes the mesh directly, even when IsColor is false.
			SetColor(Color);
		}
	}

	public TextMesh textMesh
	{
		get{ return m_TextMesh;}
	}

	public string text
	{
		get
		{
			if(null == m_TextMesh)
			{
				m_TextMesh = GetComponent<TextMesh>();
			}

			// Returns an empty string instead of null when no TextMesh is attached.
			return null != m_TextMesh ? m_TextMesh.text : string.Empty;
		}
		set
		{
			SetText( value );
		}
	}
	
	void Awake()
	{
		m_TextMesh = GetComponent<TextMesh>();
		m_baseCharacterSize = m_TextMesh.characterSize;
		
		if(null != m_TextMesh)
		{
			if(IsColor)
			{
				SetColor(Color);
			}

			if(!string.IsNullOrEmpty(KeyString))
			{
				UpdateText();
			}
		}
	}
	
	void SetColor(Color color)
	{
		m_TextMesh.color = color;
	}
	
	// Use this for initialization
	void Start () 
	{

	}
	
	void OnEnable()
	{
		// Text is fetched from GameString again each time the object becomes active.
		if(!IsDynamic)	SetTextByKeyString(KeyString);
	}
	
	/// <summary>
	/// 文字列に変更を加えた際にUpdateして下さい。
	/// </summary>
	public void UpdateText()
	{
		SetTextByKeyString(KeyString);
	}
	
	public void SetTextByKeyString(string keyString)
	{
		// Dynamic labels are filled only through SetText, text or SetKey, so UpdateText does
		// nothing for them.
		if (IsDynamic) return;
		var text = GameString.GetString(keyString);
		SetText(text);
		if (AdjustLocalizeSize)
		{
			var common_msg = (Message.Common_msg)System.Enum.Parse(typeof(Message.Common_msg), keyString);
			var common_msg_length = Singleton<GameString>.I.GetBaseCommonMessageStringLength(common_msg);
			// Text longer than twice the base message length shrinks the font proportionally. For
			// example, a base length of 10 and a 25-character string give 20/25, which is 0.8 of
			// the size read in Awake. The length is measured before any line breaks are inserted.
			if (common_msg_length * 2 < text.Length)
			{
				GetComponent<TextMesh>().characterSize = m_baseCharacterSize * (((float)(common_msg_length * 2)) / ((float)text.Length)); 
			}
		}
	}

	/// <summary>
	/// Sets the text.
	/// </summary>
	/// <param name="text">Text.</param>
	public void SetText(string text)
	{
		TextMesh mesh = GetComponent<TextMesh>();			
		
		if(IsColor)
		{
			mesh.color = Color;
		}
				
		TextWordWrapper wrapper = GetComponent<TextWordWrapper>();
		
		// The wrapper path runs the string through GameString.DecodeString first; the fixed-count
		// path does not.
		if(IsAutoNewLineCount > 0)
		{
			text = GameString.InsertNewLineAuto(text, IsAutoNewLineCount);
		}		
		else if(wrapper != null)
		{
			text = wrapper.WrapText(GameString.DecodeString(text));
		}
	
		mesh.text = text;

		if(IsShadow)
		{
			if(null == m_ShadowTextMesh)
			{
				var shadow = transform.FindChild("Shadow");
				if(null == shadow)
				{
					m_ShadowTextMesh = new GameObject("Shadow");
					m_ShadowTextMesh.transform.parent = transform;
					m_ShadowTextMesh.AddComponent<TextMesh>();
				}
				else
				{
					m_ShadowTextMesh = shadow.gameObject;
					m_ShadowTextMesh.AddComponent<TextMesh>();
				}
				// ClearLocal is applied only when the shadow object is first bound, before the
				// offset is set.
				m_ShadowTextMesh.transform.ClearLocal();
			}
			
			// The position comes from the private m_ShadowOffset, which is (1, -1) in x and y,
			// with 0.1 along local z.
			m_ShadowTextMesh.transform.localPosition = new Vector3(m_ShadowOffset.x, m_ShadowOffset.y, 0.1f);
			
			// fromMesh is the shadow's TextMesh and receives every value; toMesh is the main mesh.
			// Only the color differs. The shadow also takes the main mesh's layer, so layer
			// culling treats both alike.
			TextMesh toMesh = mesh;
			TextMesh fromMesh = m_ShadowTextMesh.GetComponent<TextMesh>();

			fromMesh.text = text;
			fromMesh.font = toMesh.font;
			fromMesh.fontSize = toMesh.fontSize;
			fromMesh.characterSize = toMesh.characterSize;
			fromMesh.renderer.material = toMesh.font.material;
			fromMesh.anchor = toMesh.anchor;
			fromMesh.alignment = toMesh.alignment;
			fromMesh.color = ShadowColor;
			fromMesh.lineSpacing = toMesh.lineSpacing;			
			fromMesh.gameObject.layer = toMesh.gameObject.layer;
		}	
    }

	/// <summary>
	/// Message.Common_msg version of setText()
	/// </summary>
	/// <param name="key">Key.</param>
	public void SetKey(Message.Common_msg key)
	{
		// Calls SetText directly, so the IsDynamic check and localized resizing do not apply here.
		SetText(GameString.GetString(key));
	}
}
