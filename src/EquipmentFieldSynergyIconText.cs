/*
 * Shows a field synergy rate as a rounded percentage next to one of three equipment-type sprites,
 * with an up or down arrow and a color blink whose target color depends on the sign of the rate.
 * SetText also accepts "min/max" strings, splitting them across two text meshes and a slash that
 * LevelTextPositionFix lays out side by side. A swap animation, flagged by StartSwapAnimation and
 * driven each frame in LateUpdate, cross-fades the alpha of the main text and a swap text; Reset,
 * StopSwapAnimation and OnDisable clear that flag. SetText always calls StopBlink, so a blink has
 * to be started after the text is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EquipmentFieldSynergyIconText : MonoBehaviour
{
	[SerializeField]
	private TextMesh textValue;
	[SerializeField]
	private TextMesh textValueMin;
	[SerializeField]
	private TextMesh textValueMax;
	[SerializeField]
	private TextMesh textColon;
	[SerializeField]
	private TextMesh textSlash;

	[SerializeField]
	private exSprite weaponSprite;
	[SerializeField]
	private exSprite headSprite;
	[SerializeField]
	private exSprite bodySprite;

	[SerializeField]
	private Transform locator;

	[SerializeField]
	private TextMesh textValueForSwap;

	[SerializeField]
	private GameObject synergyUpArrow;
	[SerializeField]
	private GameObject synergyDownArrow;

	/// <summary>
	/// blinkFromColor is the tween start color and the color StopBlink restores; blinkToColorUp and
	/// blinkToColorDown are the targets for positive and negative rates.
	/// </summary>
	public Color blinkFromColor;
	public Color blinkToColorUp;
	public Color blinkToColorDown;
	/// <summary>
	/// When true, SetText and OnEnable both call Centering.
	/// </summary>
	public bool centering = false;

	/// <summary>
	/// Empties the three value texts and hides the colon, slash and swap text, then ends any swap
	/// animation; the value texts themselves keep their active state.
	/// </summary>
	public void Reset()
	{
		textValue.text = string.Empty;

		textValueMin.text = string.Empty;
		textValueMax.text = string.Empty;

		textColon.gameObject.SetActive(false);
		textSlash.gameObject.SetActive(false);

		textValueForSwap.gameObject.SetActive(false);

		StopSwapAnimation();
	}
	public void StopSwapAnimation()
	{
		isRunnningSwapAnimation = false;

	}

	/// <summary>
	/// A null list or no entry whose material equals materialId falls back to a zero-rate entry, so
	/// the label shows "0%", both arrows hide and blinking stops. Example: rate 12.6 shows "13%",
	/// activates the up arrow and calls StartBlink(true). Only WEAPON, HEAD and BODY set the text;
	/// any other type keeps the previous text while all three sprites are hidden.
	/// </summary>
	public void SetSynergyInfo(EQUIPMENT_TYPE equipType, int materialId, List<FieldSynergy> fieldSynergy)
	{
		FieldSynergy synergy = null;
		if (fieldSynergy != null)
		{
			synergy = fieldSynergy.Find(s => s.material == materialId);
		}
		if (synergy == null)
		{
			synergy = new FieldSynergy();
			synergy.material = 0;
			synergy.rate = 0.0f;
			Debug.Log("[SetSynergyInfo:g] synergy is null ");
		}
		switch (equipType)
		{
			case EQUIPMENT_TYPE.WEAPON: SetText(Mathf.RoundToInt(synergy.rate) + "%"); break;
			case EQUIPMENT_TYPE.HEAD: SetText(Mathf.RoundToInt(synergy.rate) + "%"); break;
			case EQUIPMENT_TYPE.BODY: SetText(Mathf.RoundToInt(synergy.rate) + "%"); break;
		}

		SetSprite(equipType);
		SetArrowIcon(Mathf.RoundToInt(synergy.rate));

		// Runs after SetText because SetText calls StopBlink. The arrow uses the rounded rate but
		// this test uses the raw rate, so a rate of 0.3 shows "0%" with no arrow yet still blinks
		// with the up color.
		if (synergy.rate == 0.0f)
		{
			StopBlink();
		}
		else {

			StartBlink(synergy.rate > 0.0f ? true : false);
		}
	}

	/// <summary>
	/// Both arrows hide at zero; otherwise exactly one is shown, chosen by the sign.
	/// </summary>
	public void SetArrowIcon(int rate)
	{
		if (rate == 0)
		{
			synergyUpArrow.gameObject.SetActive(false);
			synergyDownArrow.gameObject.SetActive(false);
		}
		else {
			synergyUpArrow.gameObject.SetActive(rate > 0);
			synergyDownArrow.gameObject.SetActive(rate < 0);
		}
	}

	private void SetSprite(EQUIPMENT_TYPE equipType)
	{
		weaponSprite.gameObject.SetActive(equipType == EQUIPMENT_TYPE.WEAPON);
		headSprite.gameObject.SetActive(equipType == EQUIPMENT_TYPE.HEAD);
		bodySprite.gameObject.SetActive(equipType == EQUIPMENT_TYPE.BODY);
	}

	/// <summary>
	/// Text without '/' goes to textValue, or to textValueForSwap when for_swap is true. Text with
	/// '/' fills min and max from the first two pieces and ignores any further ones. Example:
	/// "5/40" shows min "5", slash and max "40", then repositions them. An empty string splits into
	/// one piece and is shown as is.
	/// </summary>
	public void SetText(string text, bool for_swap = false)
	{
		StopBlink();
		string[] minmax_text = text.Split('/');
		if (minmax_text.Length == 1)
		{
			textValueMin.gameObject.SetActive(false);
			textValueMax.gameObject.SetActive(false);

			textSlash.gameObject.SetActive(false);

			if (for_swap)
			{
				textValue.gameObject.SetActive(false);

				textValueForSwap.gameObject.SetActive(true);

				textValueForSwap.text = text;
			}
			else {
				textValue.gameObject.SetActive(true);

				textValueForSwap.gameObject.SetActive(false);

				textValue.text = text;
			}

		}
		else if (minmax_text.Length > 1)
		{
			textValueForSwap.gameObject.SetActive(false);
			textValue.gameObject.SetActive(false);

			textValueMin.gameObject.SetActive(true);
			textValueMax.gameObject.SetActive(true);

			textSlash.gameObject.SetActive(true);

			textValueMin.text = minmax_text[0];
			textValueMax.text = minmax_text[1];

			LevelTextPositionFix();
		}

		if (centering)
		{
			Centering();
		}
	}

	/// <summary>
	/// Returns without effect if textValue has no TextMeshColorTween; only textValue blinks.
	/// </summary>
	public void StartBlink(bool useUpColor = true)
	{
		var colorTween = textValue.GetComponent<TextMeshColorTween>();
		if (null == colorTween)
		{
			return;
		}
		colorTween.fromColor = blinkFromColor;
		colorTween.toColor = (useUpColor == false) ? blinkToColorDown : blinkToColorUp;
		colorTween.Play();
	}

	/// <summary>
	/// Unlike StartBlink, this requires a TextMeshColorTween on both textValue and textValueMin,
	/// and resets both to blinkFromColor.
	/// </summary>
	public void StopBlink()
	{
		//--- first one
		textValue.GetComponent<TextMeshColorTween>().Stop();

		textValue.color = blinkFromColor;

		//--- second one
		textValueMin.GetComponent<TextMeshColorTween>().Stop();
		textValueMin.color = blinkFromColor;
	}

	/// <summary>
	/// Each width is the renderer bounds divided by lossy scale, giving the width in the text's
	/// local units. The slash and max text are offset from the min text's local position to the
	/// centre of their own span. Example: widths 2, 1 and 3 put the slash at +2.5 and the max text
	/// at +4.5 on x.
	/// </summary>
	private void LevelTextPositionFix()
	{
		float width1 = textValueMin.renderer.bounds.size.x / textValueMin.transform.lossyScale.x;
		float width2 = textSlash.renderer.bounds.size.x / textSlash.transform.lossyScale.x;
		float width3 = textValueMax.renderer.bounds.size.x / textValueMax.transform.lossyScale.x;

		textSlash.transform.localPosition = textValueMin.transform.localPosition.AddX(width1 + width2 / 2);
		textValueMax.transform.localPosition = textValueMin.transform.localPosition.AddX(width1 + width2 + width3 / 2);
	}

	void Centering()
	{
	}


	/// <summary>
	/// Set by StartSwapAnimation, cleared by StopSwapAnimation; while true, LateUpdate sets both
	/// alphas every frame.
	/// </summary>
	private bool isRunnningSwapAnimation;

	public void StartSwapAnimation()
	{
		if (false == isRunnningSwapAnimation)
		{
			isRunnningSwapAnimation = true;
		}
	}

	/// <summary>
	/// Keeps the text's RGB, replaces only alpha, and activates the target text on every call.
	/// </summary>
	private void SetAlpha(float alpha, bool is_swap)
	{
		if (is_swap)
		{
			textValueForSwap.gameObject.SetActive(true);
			textValueForSwap.color = new Color(textValueForSwap.color.r, textValueForSwap.color.g, textValueForSwap.color.b, alpha);
		}
		else {


			textValue.gameObject.SetActive(true);
			textValue.color = new Color(textValue.color.r, textValue.color.g, textValue.color.b, alpha);
		}

	}

	void LateUpdate()
	{
		if (isRunnningSwapAnimation)
		{
			// The cosine of time times 1.5 repeats about every 4.19 seconds. While it is positive
			// the swap text is invisible and textValue alpha follows it; while it is negative
			// textValue is invisible and the swap text uses its magnitude. Only one of the two is
			// visible at a time, and each fades through zero. Example: cos 0.5 gives textValue
			// alpha 0.5 and swap alpha 0.
			float cos_value = Mathf.Cos(Time.timeSinceLevelLoad * 1.5f);
			if (cos_value > 0)
			{
				SetAlpha(0, true);
				SetAlpha(cos_value, false);
			}
			else {

				SetAlpha(-cos_value, true);
				SetAlpha(0.0f, false);
			}
		}

	}
	void OnEnable()
	{
		if (centering)
		{
			Centering();
		}
		// SetText deactivates textValue when it shows a min/max pair, so this redoes that layout
		// on re-enable.
		if (!textValue.gameObject.activeInHierarchy)
		{
			LevelTextPositionFix();
		}
	}

	/// <summary>
	/// Stops the swap animation so it does not resume on the next enable.
	/// </summary>
	void OnDisable()
	{
		StopSwapAnimation();
	}

}
