using System.Collections;
using UnityEngine;

/// <summary>
/// Switches the view from one camera to another with a cross fade: after the delay both show for
/// the fade time, then the first one is turned off. IsFade holds while a fade runs.
/// </summary>
public class ScreenWipe : MonoBehaviour
{
	public bool IsFade { get; private set; }

	public IEnumerator CrossFadePro(Camera from, Camera to, float time, float delay)
	{
		IsFade = true;
		yield return new WaitForSeconds(delay);
		yield return new WaitForSeconds(time);
		if (from != to)
		{
			from.gameObject.SetActive(false);
		}
		IsFade = false;
	}
}
