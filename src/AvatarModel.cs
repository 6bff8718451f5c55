using System;

/// <summary>
/// A character's look: the face ("m1" male, "f1" female, ...) that fills the model paths, and
/// the eye type.
/// </summary>
[Serializable]
public class AvatarModel
{
	public string face;
	public int eye;
}
