using UnityEngine;
using System.Collections;

/// <summary>
/// Sets one colour on the materials of every renderer under this GUI object, at once or as a
/// tween.
/// </summary>
public class GUIColorFader : MonoBehaviour
{
	private Color _color = Color.white;

	public Color Color
	{
		get { return _color; }
		set
		{
			_color = value;
			foreach (var r in GetComponentsInChildren<Renderer>(true)) {
				r.material.color = value;
			}
		}
	}

	public void Fade(Color from, Color to, float time, iTween.EaseType easeType)
	{
		iTween.ValueTo(gameObject,
			new Hashtable {
				{"from", from},
				{"to", to},
				{"time", time},
				{"easetype", easeType},
				{"onupdate", new System.Action<Color>(c => Color = c)},
			});
	}
}
