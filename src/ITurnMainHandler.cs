/*
 * Holds a single parameterless OnTurnMain callback returning nothing.
 */
using UnityEngine;

public interface ITurnMainHandler
{
    void OnTurnMain();
}
