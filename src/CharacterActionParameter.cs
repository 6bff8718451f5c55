/*
 * Carries a world-space target position for actions that read IHaveTarget.
 */
using UnityEngine;

public class CharacterActionParameter : IHaveTarget
{
	public Vector3 target { get; private set; }

	public CharacterActionParameter(Vector3 target)
	{
		this.target = target;
	}
}
