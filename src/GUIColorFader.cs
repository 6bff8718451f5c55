using UnityEngine;

/// <summary>
/// Sets one colour on the materials of every renderer under this GUI object.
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
}
