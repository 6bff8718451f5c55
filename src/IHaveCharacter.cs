/*
 * Exposes a read-only target typed as CharacterBase.
 */
using UnityEngine;

public interface IHaveCharacter
{
    CharacterBase target { get; }
}
