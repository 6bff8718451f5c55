/*
 * Holds a single parameterless OnPhaseEnd callback with no return value.
 */
using UnityEngine;

public interface IPhaseEndHandler
{
    void OnPhaseEnd();
}
