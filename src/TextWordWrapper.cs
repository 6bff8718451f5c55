using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode()]
public class TextWordWrapper : MonoBehaviour
{
	#region Type			
	/// <summary>
	/// Accumulates one word and its rendered width, skipping the width of characters inside
	/// &lt;...&gt; tags.
	/// </summary>
	class StringSnippet
	{
		protected TextMesh _textMesh = null;	
	    protected string _currentString;
	    protected float _width;
		private bool _isTag = false;

		public StringSnippet(TextMesh textMesh)
		{
			_textMesh = textMesh;
			_currentString = string.Empty;
			_width = 0;
			_isTag = false;
		}

#region Properties
		public string currentString
		{
			get{ return _currentString; }
		}
		
		public float width
		{
			get{ return _width; }
		}
		
		public bool isTag
		{
			get { return _isTag; }
		}
#endregion

	    public virtual bool Add(char c)
		{
			CharacterInfo characterInfo;
			if (!_textMesh.font.GetCharacterInfo(c, out characterInfo, _textMesh.fontSize, _textMesh.fontStyle))
			{
				characterInfo = new CharacterInfo();
				characterInfo.width = 0;
			}
			
			bool isNewLine = false;
			bool isAdd = true;

			// A space or newline ends a word and stays part of it.
			if (c.ToString() == " " || c.ToString() == "\n")
			{
				isNewLine = true;
				isAdd = true;
			}
			else if (c.ToString() == "<")
			{
				_isTag = true;
				isNewLine = false;
				isAdd = false;
			}
			else if (c.ToString() == ">")
			{
				// A closing > ends the word only when it closes a tag; otherwise it counts as an
				// ordinary character.
				if (_isTag)
				{
					isNewLine = true;
					isAdd = false;
				}
				else
				{
					isNewLine = false;
					isAdd = true;
				}
			}
			
			_currentString += c;

			if (_isTag == false)
			{
				if (isAdd)
				{
					// Glyph widths are scaled by characterSize / 10 to match the mesh's units.
					_width += characterInfo.width * (_textMesh.characterSize / 10f);
				}
			}
			
		    return isNewLine;
		}
		
		public virtual void Reset()
		{
			_currentString = string.Empty;
			_width = 0;	
			_isTag = false;
		}
		
		public virtual bool IsEmpty()
		{
			return string.IsNullOrEmpty(_currentString);    
		} 				
	}

	class Row : StringSnippet
	{
		float _limitWidth;
		
	    public Row(TextMesh textMesh, float limitWidth)
			: base(textMesh)
		{
			_limitWidth = limitWidth;
		}
		
		/// <summary>
		/// Returns true when the word does not fit, so the caller can start a new row.
		/// </summary>
		public bool Add(StringSnippet word)
		{
			if (_limitWidth >= _width + word.width)
			{
				_currentString += word.currentString;
				_width += word.width;
				return false;
			}
			else
			{
				return true;
			}
		}
		
		public void Replace(StringSnippet word)
		{
			_currentString = word.currentString;
			_width = word.width;
		}
	}
#endregion

	#region Properties
	public float limitWidth; 
	#endregion
	
	TextMesh targetTextMesh = null;
	
	TextMesh dummyTextMesh = null;
	
	void OnDestroy ()
	{
		if (dummyTextMesh != null)
		{
			DestroyImmediate(dummyTextMesh.gameObject);
		}
	}
	
	void Init ()
	{
		targetTextMesh = GetComponent<TextMesh>();
	}
	
	public string WrapText(string sourceText)
	{
		Init ();
		
		// Existing line breaks are kept; each paragraph is wrapped on its own.
		string[] paragraphs = sourceText.Split(new string[] {"\n"}, System.StringSplitOptions.None);
		var rtnStringList = new List<string>();
		
		foreach (string paragraph in paragraphs)
		{
			var word = new StringSnippet(targetTextMesh);
			var row = new Row(targetTextMesh, limitWidth);
			
			foreach (char c in paragraph)
			{
				if (!word.Add(c))
				{
					continue;
				}
				
				if (!row.Add(word))
				{
					word.Reset();
					continue;
				}
				
				// A word wider than the limit on an empty row is emitted as its own line rather
				// than dropped.
				if (row.IsEmpty())
				{
					rtnStringList.Add(word.currentString);
					row.Reset();
				}
				else
				{
					rtnStringList.Add(row.currentString);
					row.Replace(word);
				}
			
				word.Reset();
			}
			
			// The trailing word has no closing separator, so it is flushed here after the loop.
			if (!word.IsEmpty())
			{
				if (!row.Add(word))
				{
					rtnStringList.Add(row.currentString);
				}
				else
				{
					rtnStringList.Add(row.currentString);
					rtnStringList.Add(word.currentString);
				}
				
				row.Reset();
			}
			
			if (!row.IsEmpty())
			{
				rtnStringList.Add(row.currentString);
			}
		}
		
		return string.Join("\n", rtnStringList.ToArray());
	}
	
	//--------------------------------
	//デバック
	//--------------------------------
	TextMesh cachedTextMeshForGizmo;
	void OnDrawGizmos()
	{
		if (cachedTextMeshForGizmo == null) cachedTextMeshForGizmo = GetComponent<TextMesh>();

		var height = 100f;
		var offset = 0f;

		switch (cachedTextMeshForGizmo.alignment)
		{
		case TextAlignment.Left:	offset = 0f;				break;
		case TextAlignment.Center:	offset = -limitWidth/2f;	break;
		case TextAlignment.Right:	offset = -limitWidth;		break;
		}

		var baseVec = transform.position + new Vector3(offset, -height/2f, 0f);
		var v0 = baseVec;
		var v1 = v0.AddY(height);
		var v2 = v0.AddX(limitWidth);
		var v3 = v2.AddY(height);
		Gizmos.color=Color.yellow;
		Gizmos.DrawLine(v0, v1);
		Gizmos.DrawLine(v2, v3);
	}
}
