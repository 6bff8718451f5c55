using UnityEngine;

/// <summary>
/// The place on the battle HUD where the combo numbers pop up.
/// </summary>
public class ComboNumbersHelper : MonoBehaviour
{
	public Vector3 WorldPosition { get; private set; }

	public void Initialize()
	{
		WorldPosition = transform.position;
	}
}
