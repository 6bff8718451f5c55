using UnityEngine;

public class AllSlingTimeBar : MonoBehaviour
{
	private Material _material;
	
	public float NormalizedLength {
		get {
			return _material.GetFloat("_BarLength");
		}
		set {
			_material.SetFloat("_BarLength", value);
		}
	}
	
	void Awake()
	{
		// renderer.material gives this renderer its own material instance, so _BarLength changes
		// only this bar.
		_material = renderer.material;
	}
}
