using UnityEngine;
using System.Collections;

/// <summary>
/// Sets the emission strength of the materials of every renderer under this GUI object, at once or
/// as a tween.
/// </summary>
public class GUIEmissionFader : MonoBehaviour
{
	private float _emission;

	public float Emission
	{
		get { return _emission; }
		set
		{
			_emission = value;
			foreach (var r in GetComponentsInChildren<Renderer>(true)) {
				r.material.SetFloat("_Emission", value);
			}
		}
	}

	public void Fade(float from, float to, float time, float delay, iTween.EaseType easeType)
	{
		iTween.ValueTo(gameObject,
			new Hashtable {
				{"from", from},
				{"to", to},
				{"time", time},
				{"delay", delay},
				{"easetype", easeType},
				{"onupdate", new System.Action<float>(v => Emission = v)},
			});
	}
}
