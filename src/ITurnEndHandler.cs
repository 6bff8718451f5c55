/*
 * Holds a single parameterless OnTurnEnd callback returning nothing.
 */
using UnityEngine;

public interface ITurnEndHandler
{
    void OnTurnEnd();
}
