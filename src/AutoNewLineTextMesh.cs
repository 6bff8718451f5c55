/*
 * Wraps TextMesh text by inserting a line break whenever the summed glyph widths of a line exceed
 * the serialized width, and estimates the height of the wrapped block. Setting text runs InsertLF,
 * which writes the result into the TextMesh and sets height as a side effect. In the editor, the
 * gizmo draws a box of the limit width.
 */
using UnityEngine;
using System.Text;

[RequireComponent(typeof(TextMesh))]
public class AutoNewLineTextMesh : MonoBehaviour {
	[AutoSet(false)]
	[SerializeField]
	TextMesh textMesh;
	[SerializeField]
	float width = 0f;

	public string text { get { return textMesh.text; } set { textMesh.text = InsertLF(value); } }
	public float height { get; private set; }

	string InsertLF(string text) {
		textMesh.text = text;
		int lfCnt = 0;
		char[] charList = text.ToCharArray();
		StringBuilder sb = new StringBuilder(text.Length + 10);
		// This local shadows the field: it tracks the current line's running width, while
		// this.width is the limit.
		float width = 0f;
		
		for (int i = 0; i < charList.Length; i++) {
			var ch = charList[i];
			// A trailing newline is treated like any other character rather than as a line break.
			if (ch == '\n' && i != charList.Length - 1) {
				// 改行はそのまま追加
				sb.Append(ch);
				width = 0f;
				lfCnt++;
			} else {
				// 文字幅を取得
				CharacterInfo info;
				if( !textMesh.font.GetCharacterInfo( ch, out info, textMesh.fontSize, textMesh.fontStyle ) ){
					Debug.Log("No CharacterInfo: " + ch);
					// Characters the font has no info for are left out of the output.
					continue;
				}
				width += info.width;
				
				// Example: with a limit of 100 and glyphs 30 wide, the fourth glyph brings the sum
				// to 120, so a break goes before it and the count restarts at 30.
				if (width > this.width) {
					// 横幅を超えた場合は改行を挿入して文字を追加し直す
					sb.Append('\n');
					lfCnt++;
					width = info.width;
				}
				sb.Append(ch);
			}
		}
		int fontSize;
		if (textMesh.fontSize == 0) {
			fontSize = 16;
		} else {
			fontSize = textMesh.fontSize;
		}
		// Example: characterSize 1 and fontSize 0 (read as 16) give 1.6; with lineSpacing 1 and
		// one break, height = 1.6 * 2 + (3.2 - 1.6) * 1 = 4.8.
		float oneCharHeight = textMesh.characterSize * fontSize / 10;
		height = (oneCharHeight) * (lfCnt + 1) + ((oneCharHeight) * textMesh.lineSpacing * 2 - (oneCharHeight)) * lfCnt;
		return sb.ToString();
	}
	#region Editor only events

	void OnDrawGizmosSelected() {
		Gizmos.color = Color.cyan;
		Vector3 scale = transform.lossyScale;
		//ガイドを表示
		switch (textMesh.anchor) {
			case TextAnchor.UpperLeft:
				Gizmos.DrawWireCube(transform.position + new Vector3(width * 0.5f * scale.x, 0f, 0f), new Vector3(width * scale.x, 30f, 0f));
				break;
			case TextAnchor.MiddleLeft:
				Gizmos.DrawWireCube(transform.position + new Vector3(width * 0.5f * scale.x, 0f, 0f), new Vector3(width * scale.x, 30f, 0f));
				break;
			default:
				Gizmos.DrawWireCube(transform.position, new Vector3(width * scale.x, 30f, 0f));
				break;
		}
	}

	#endregion Editor only events
}
