using UnityEngine;
using System.Collections;

/// <summary>
/// The combo count that pops up on the battle HUD, placed by the HUD's combo helper.
/// </summary>
public class ComboNumbers : EffectBase
{
	public enum ColorTypes
	{
		NORMAL,
	}

	public int Number { get; private set; }

	public ColorTypes ColorType { get; private set; }

	public void Play(ComboNumbersHelper helper, int number, float scale, ColorTypes colorType)
	{
		ColorType = colorType;
		transform.position = helper.WorldPosition;
		transform.localScale = Vector3.one * scale;
		SetNumber(number);
		Play();
	}

	/// <summary>
	/// Shows from, then counts up one number at a time to reach to after time seconds.
	/// </summary>
	public void PlayWithCountUp(ComboNumbersHelper helper, int from, int to, float time, ColorTypes colorType)
	{
		Play(helper, from, 1f, colorType);
		StartCoroutine(CountUp(from, to, time));
	}

	IEnumerator CountUp(int from, int to, float time)
	{
		for (int i = from + 1; i <= to; i++)
		{
			yield return new WaitForSeconds(time / (to - from));
			SetNumber(i);
		}
	}

	void SetNumber(int number)
	{
		Number = number;
		var text = GetComponentInChildren<TextMesh>();
		if (text)
		{
			text.text = number.ToString();
		}
	}
}
