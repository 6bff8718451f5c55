/*
 * Exposes a read-only target position as a Vector3.
 */
using UnityEngine;

public interface IHaveTarget
{
    Vector3 target { get; }
}
