/*
 * Looks up a GameObject's components by type through a dictionary that holds one array per type.
 * The array is filled via GetValueOrAddDefault with a factory that calls GameObject.GetComponents,
 * the typed overloads cast the result, and ClearCache and ClearAllCache remove stored arrays.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ComponentCache
{
    private GameObject _gameObject;

    public ComponentCache(GameObject gameObject)
    {
        _gameObject = gameObject;
    }

    public GameObject GameObject
    {
        get
        {
            return _gameObject;
        }
    }

    private Dictionary<System.Type, Component[]> _dict = new Dictionary<System.Type, Component[]>();

    public IEnumerable<Component> GetComponents(System.Type componentType)
    {
        return _dict.GetValueOrAddDefault(componentType, (key) => _gameObject.GetComponents(key));
    }

    public IEnumerable<T> GetComponents<T>() where T : Component
    {
        return GetComponents(typeof(T)).Cast<T>();
    }

    public Component GetComponent(System.Type componentType, bool enforceExisting = false)
    {
        var component = GetComponents(componentType).FirstOrDefault();
        // Unity's bool test treats a destroyed component as missing, so enforceExisting throws for
        // it too.
        if(enforceExisting && !component)
        {
            var message = string.Format("The component `{0}' is not added to the game object `{1}' or already destroyed.", componentType, _gameObject);
            throw new System.InvalidOperationException(message);
        }
        return component;
    }

    public T GetComponent<T>(bool enforceExisting = false) where T : Component
    {
        return (T)GetComponent(typeof(T), enforceExisting);
    }

    public void ClearCache(System.Type componentType)
    {
        _dict.Remove(componentType);
    }

    public void ClearAllCache()
    {
        _dict.Clear();
    }
}
