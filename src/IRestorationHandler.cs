/*
 * Holds a single parameterless OnRestored callback with no return value.
 */
using UnityEngine;

public interface IRestorationHandler
{
    void OnRestored ();
}
