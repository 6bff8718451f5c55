using UnityEngine;

/// <summary>
/// Keeps the rarefy shader's pattern the same size however the model is scaled: hands the
/// object's world scale to the materials of its renderer.
/// </summary>
public class UnlitRarefyScaleModifier : MonoBehaviour
{
	const string SCALE_PROPERTY = "_Scale";

	void Start()
	{
		Init();
	}

	public void Init()
	{
		var renderer = GetComponent<Renderer>();
		if (renderer == null) return;
		foreach (var material in renderer.sharedMaterials) {
			if (material != null) material.SetFloat(SCALE_PROPERTY, transform.lossyScale.x);
		}
	}
}
