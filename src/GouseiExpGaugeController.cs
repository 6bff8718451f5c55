/*
 * Drives two gauges as fractions of maxExp. The next gauge shows nextExp at once, and the expected
 * gauge animates over 0.5 s to next plus expected. Until SetMaxExp gives a positive value, updates
 * are only logged.
 */
using UnityEngine;

/// <summary>
/// 合成の経験値ゲージを制御する。
/// </summary>
public class GouseiExpGaugeController : MonoBehaviour
{
	[SerializeField]
	GaugeController expectedGaugeController;

	[SerializeField]
	GaugeController nextGaugeController;

	float maxExp;
	float expectedExp;
	float nextExp;

	public void Init()
	{
		maxExp = 0.0f;
		expectedExp = 0.0f;
		nextExp = 0.0f;

		expectedGaugeController.SetValue(0.0f);
		nextGaugeController.SetValue(0.0f);
	}

	public void SetMaxExp(int max)
	{
		maxExp = max;
	}

	public void SetExpectedExp(int expected)
	{
		expectedExp = expected;

		UpdateGauges();
	}

	public void SetNextExp(int next)
	{
		nextExp = next;

		UpdateGauges();
	}

	void UpdateGauges()
	{
		if (maxExp < float.Epsilon)
		{
			Debug.LogError("[GouseiExpGaugeController] Please set max exp before.");
			return;
		}

		nextGaugeController.SetValue(nextExp / maxExp);
		// For example, max 100, next 30 and expected 50 give 0.3 and 0.8; a fraction over 1 is
		// clamped to full by GaugeController.
		expectedGaugeController.SetValue((nextExp + expectedExp) / maxExp, 0.5f);
	}
}
