using UnityEngine;

/// <summary>Helper component to use TextMesh's Rich Text with color changes.</summary>
[ExecuteInEditMode]
public class RichTextHelper : MonoBehaviour {
    #region Variables [SerializeField]
    [SerializeField]
    private TextMesh m_TextMesh;

    [SerializeField]
    private string m_Text;

    [SerializeField]
    private Color32 m_Color = new Color32(255, 255, 255, 255);
    #endregion

    #region MonoBehaviour functions
    /// <summary>Initialises this instance.</summary>
    private void Awake() {
        // Get the TextMesh component.
        if (!m_TextMesh) {
            m_TextMesh = GetComponent<TextMesh> ();
            m_Text = m_TextMesh.text;
        }

        // Update the TextMesh.
        UpdateTextMesh();
    }
    #endregion

    #region Methods
    /// <summary>Update the TextMesh.</summary>
    public void UpdateTextMesh() {
        // Enable Rich Text.
        if (!m_TextMesh.richText) {
            m_TextMesh.richText = true;
        }

        // Update the text.
        m_TextMesh.text = "<color=" + ColorCode + ">" + m_Text + "</color>";
    }

    /// <summary>Set the text.</summary>
    /// <param name="text">The text.</param>
    public void SetText(string text) {
        m_Text = text;

        UpdateTextMesh();
    }

    /// <summary>Set the color.</summary>
    /// <param name="color">The color.</param>
    public void SetColor(Color32 color) {
        m_Color = color;

        UpdateTextMesh();
    }

    /// <summary>Set the color.</summary>
    /// <param name="color">The color.</param>
    public void SetColor(Color color) {
        // Rounds each 0 to 1 channel to 0 to 255; 0.5 becomes 128.
        m_Color = new Color32 ((byte)Mathf.RoundToInt(color.r * 255f), (byte)Mathf.RoundToInt(color.g * 255f), (byte)Mathf.RoundToInt(color.b * 255f), (byte)Mathf.RoundToInt(color.a * 255f));

        UpdateTextMesh();
    }
    #endregion

    #region Properties
    /// <summary>Gets or sets the text.</summary>
    /// <value>The text.</value>
    public string Text {
        get { return m_Text; }
        set {
            m_Text = value;

            UpdateTextMesh();
        }
    }

    /// <summary>Gets or sets the color as hex code.</summary>
    /// <value>The color as a hex code.</value>
    private string ColorCode {
        // Format is #RRGGBBAA in lowercase hex, so opaque white is "#ffffffff".
        get { return "#" + m_Color.r.ToString("x2") + m_Color.g.ToString("x2") + m_Color.b.ToString("x2") + m_Color.a.ToString("x2"); }
    }
    #endregion
}
