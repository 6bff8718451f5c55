using UnityEngine;

/// <summary>
/// The damage number that pops up over a hit object, placed by the object's UI helper.
/// </summary>
public class DamageNumbers : EffectBase
{
	public enum ColorTypes
	{
		DAMAGE,
		CRITICAL,
		RECOVER,
	}

	public int Number { get; private set; }

	public ColorTypes ColorType { get; private set; }

	public void Play(EffectUIHelper helper, int number, float scale, ColorTypes colorType)
	{
		Number = number;
		ColorType = colorType;
		transform.position = helper.WorldPosition;
		transform.localScale = Vector3.one * scale;
		var text = GetComponentInChildren<TextMesh>();
		if (text)
		{
			text.text = number.ToString();
		}
		Play();
	}
}
