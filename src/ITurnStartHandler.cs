/*
 * Holds a single parameterless OnTurnStart callback returning nothing.
 */
using UnityEngine;

public interface ITurnStartHandler
{
    void OnTurnStart();
}
