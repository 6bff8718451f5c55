/*
 * Wraps a slider plus minus and plus buttons for picking an integer count between a minimum and a
 * maximum. Init wires the handlers and resets the slider, and touch calls from outside drive the
 * slider. Rounded slider values are raised through CountUpdated only when they differ from the
 * last one.
 */
using System;
using UnityEngine;

public class CountSelectSlider : MonoBehaviour
{
	[SerializeField] private EX2D_Button buttonItemCountMinus;
	[SerializeField] private EX2D_Button buttonItemCountPlus;
	[SerializeField] private EX2D_Slider itemCountSlider;
	
	private int maxCount;
	private int minCount;

	public event Action<int> CountUpdated;

	private bool isTouched;

	private int previousValue = int.MinValue;

	public void Init(int min, int max, int initial)
	{
		maxCount = max;
		minCount = min;
		// Removing the handler first keeps repeated Init calls from registering it twice.
		itemCountSlider.ValueUpdated -= OnSliderValueUpdated;
		itemCountSlider.ValueUpdated += OnSliderValueUpdated;
		buttonItemCountMinus.SetOnPressedDelegate(OnMinusButtonPressed);
		buttonItemCountPlus.SetOnPressedDelegate(OnPlusButtonPressed);
		itemCountSlider.Reset(min, max, initial);
        itemCountSlider.gameObject.SetActive(true);

		// Seeding with initial means the starting value raises no event.
		previousValue = initial;
	}

	public int GetCurrentValue()
	{
		return Mathf.RoundToInt(itemCountSlider.GetCurrentValue());
	}
	
	public bool IsInSliderArea(Vector3 inputPosition)
	{
		return itemCountSlider.IsInTouchArea(inputPosition);
	}

	public void TouchBegan(Vector3 inputPosition)
	{
		// Touches that start on either button never begin a drag, and isTouched keeps later moves
		// ignored until a new touch begins off the buttons.
		if (buttonItemCountPlus.IsInTouchArea(inputPosition) || buttonItemCountMinus.IsInTouchArea(inputPosition)) {
			return;
		}
		isTouched = true;
		itemCountSlider.TouchUpdated(inputPosition);
	}

	public void TouchUpdated(Vector3 inputPosition)
	{
		if (buttonItemCountPlus.IsInTouchArea(inputPosition) || buttonItemCountMinus.IsInTouchArea(inputPosition)) {
			return;
		}
		if (!isTouched) {
			return;
		}
		itemCountSlider.TouchUpdated(inputPosition);
	}
	
	public void TouchReleased(Vector3 inputPosition)
	{
		isTouched = false;
		itemCountSlider.TouchReleased();
	}
	
	private void OnSliderValueUpdated(float value) {
		var count = Mathf.RoundToInt(value);
		InvokeCountUpdatedDelgate(count);
	}
	
	private void OnPlusButtonPressed(EX2D_Button btn) {
		// Truncates the current value before stepping; a step past maxCount is ignored.
		var count = ((int)itemCountSlider.GetCurrentValue()) + 1;
		if (count > maxCount) {
			return;
		}
		itemCountSlider.SetValue(count);
	}
	
	private void OnMinusButtonPressed(EX2D_Button btn) {
		var count = ((int)itemCountSlider.GetCurrentValue()) - 1;
		if (count < minCount) {
			return;
		}
		itemCountSlider.SetValue(count);
	}

	private void InvokeCountUpdatedDelgate(int count)
	{
		if (count == previousValue) {
			return;
		}
		
		previousValue = count;
		if (CountUpdated != null) {
			CountUpdated(count);
		}
	}
}
