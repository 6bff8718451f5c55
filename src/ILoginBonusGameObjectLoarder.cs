/*
 * Loads a GameObject for ILoginBonusData through a callback, and unloads it.
 */
using UnityEngine;

public interface ILoginBonusGameObjectLoarder
{
    void LoadLoginBonusGameObject(ILoginBonusData data, System.Action<GameObject> callback);
    void UnloadGameObject ();
}
