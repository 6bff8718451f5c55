/*
 * Shows a count-up value on an exSpriteFont, committing each text change and reading the current
 * value back by parsing the text.
 */
using UnityEngine;

/// <summary>
/// カウントアップラベル (exSprite)
/// </summary>
public class CountUpExSpriteFont : CountUpLabelBase
{
	public override int GetCurrentValue()
	{
		int curr = 0;
		int.TryParse(label.text, out curr);
		return curr;
	}

	public override void SetText(int value)
	{
		if (label != null) {
			label.text = string.Format(numberFormat, value);
			label.Commit();
		}
	}

	[SerializeField] private exSpriteFont label;
}
