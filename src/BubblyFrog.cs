/*
 * Frog variant that rescales itself from its resource data after the base frog setup.
 */
using UnityEngine;

public class BubblyFrog : Frog
{
    protected override void Init(CharacterParameter param)
    {
        base.Init (param);
        SetScale(resource.scale);
    }
}
