using System;

/// <summary>
/// A character's look.
/// </summary>
[Serializable]
public class AvatarModel
{
}
