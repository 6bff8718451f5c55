using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Helpers over the engine: coroutine waits and callbacks, component lookups, and filters over
/// Unity objects that drop destroyed ones.
/// </summary>
public static class UnityUtils
{
    public static Coroutine InvokeAfterSeconds(this MonoBehaviour behaviour, float seconds, Action action)
    {
        return behaviour.InvokeAfterCoroutine(new WaitForSeconds(seconds), action);
    }

    public static Coroutine InvokeAfterSeconds(this MonoBehaviour behaviour, Action action, float seconds)
    {
        return behaviour.InvokeAfterSeconds(seconds, action);
    }

    public static Coroutine InvokeAfterCoroutine(this MonoBehaviour behaviour, object wait, Action action)
    {
        return behaviour.StartCoroutine(AfterCoroutine(wait, action));
    }

    public static Coroutine InvokeAfterCoroutine(this MonoBehaviour behaviour, Action action, object wait)
    {
        return behaviour.InvokeAfterCoroutine(wait, action);
    }

    private static IEnumerator AfterCoroutine(object wait, Action action)
    {
        yield return wait;
        action();
    }

    /// <summary>Waits (as a coroutine of the behaviour) until the condition holds.</summary>
    public static Coroutine WaitUntil(this MonoBehaviour behaviour, Func<bool> condition)
    {
        return behaviour.StartCoroutine(WaitUntilImpl(condition));
    }

    private static IEnumerator WaitUntilImpl(Func<bool> condition)
    {
        while (!condition()) yield return null;
    }

    /// <summary>
    /// Calls the action once the character's animator is in a state with the tag and at least that
    /// far (normalized time) through it.
    /// </summary>
    public static Coroutine InvokeAfterCharaAnimGE(this MonoBehaviour behaviour, CharacterAnimation animation, string tag, float normalizedTime, Action action)
    {
        return behaviour.InvokeAfterCoroutine(behaviour.WaitUntil(() =>
        {
            var info = animation.AnimatorStateInfo;
            return info.tagHash == AnimatorHashes.GetHash(tag) && info.normalizedTime >= normalizedTime;
        }), action);
    }

    /// <summary>Waits until the condition holds or the timeout passes; on timeout, calls onTimeout.</summary>
    public static Coroutine WaitUntilOrTimeout(this MonoBehaviour behaviour, Func<bool> condition, float timeout, Action onTimeout)
    {
        return behaviour.StartCoroutine(WaitUntilOrTimeoutImpl(condition, timeout, onTimeout));
    }

    private static IEnumerator WaitUntilOrTimeoutImpl(Func<bool> condition, float timeout, Action onTimeout)
    {
        float start = Time.time;
        while (!condition())
        {
            if (Time.time - start >= timeout)
            {
                if (onTimeout != null) onTimeout();
                yield break;
            }
            yield return null;
        }
    }

    /// <summary>Calls the action every frame while the condition holds.</summary>
    public static Coroutine InvokeWhile(MonoBehaviour behaviour, Func<bool> condition, Action action)
    {
        return behaviour.StartCoroutine(InvokeWhileImpl(condition, action));
    }

    private static IEnumerator InvokeWhileImpl(Func<bool> condition, Action action)
    {
        while (condition())
        {
            action();
            yield return null;
        }
    }

    /// <summary>Calls the action each time the condition turns true, for the life of the behaviour.</summary>
    public static Coroutine InvokeWhenever(MonoBehaviour behaviour, Func<bool> condition, Action action)
    {
        return behaviour.StartCoroutine(InvokeWheneverImpl(condition, action));
    }

    private static IEnumerator InvokeWheneverImpl(Func<bool> condition, Action action)
    {
        bool last = false;
        while (true)
        {
            bool now = condition();
            if (now && !last) action();
            last = now;
            yield return null;
        }
    }

    /// <summary>Waits for all the given waits, each run as its own coroutine.</summary>
    public static Coroutine WaitAll(MonoBehaviour behaviour, IEnumerable<YieldInstruction> yields)
    {
        var started = yields.Select(y => behaviour.StartCoroutine(AfterCoroutine(y, () => { }))).ToArray();
        return behaviour.StartCoroutine(WaitAllImpl(started));
    }

    private static IEnumerator WaitAllImpl(Coroutine[] coroutines)
    {
        foreach (var c in coroutines) yield return c;
    }

    /// <summary>
    /// Runs the attempt, which reports success or failure through its callback; a failure runs it
    /// again, until one succeeds.
    /// </summary>
    public static Coroutine RetryUntilSuccess(MonoBehaviour behaviour, Action<Action<bool>> attempt)
    {
        return behaviour.StartCoroutine(RetryUntilSuccessImpl(attempt));
    }

    private static IEnumerator RetryUntilSuccessImpl(Action<Action<bool>> attempt)
    {
        while (true)
        {
            bool? result = null;
            attempt(success => result = success);
            while (result == null) yield return null;
            if (result.Value) yield break;
        }
    }

    /// <summary>
    /// The first T on the transform or on one of its parents, looking at most depth levels up.
    /// </summary>
    public static T GetComponentTreeUp<T>(this Transform transform, int depth) where T : Component
    {
        for (var t = transform; t != null && depth >= 0; t = t.parent, depth--)
        {
            var found = t.GetComponent<T>();
            if (found != null) return found;
        }
        return null;
    }

    public static T GetComponent<T>(this Component component, bool enforceExisting) where T : Component
    {
        return GetComponent<T>(component.gameObject, enforceExisting);
    }

    public static T GetComponent<T>(this GameObject gameObject, bool enforceExisting) where T : Component
    {
        T found = gameObject ? gameObject.GetComponent<T>() : null;
        if (enforceExisting && !found)
        {
            throw new InvalidOperationException(string.Format("The component `{0}' is not added to the game object `{1}'.", typeof(T), gameObject));
        }
        return found;
    }

    public static GameObject FindGameObject(string path, bool enforceExisting)
    {
        var found = GameObject.Find(path);
        if (enforceExisting && !found)
        {
            throw new InvalidOperationException(string.Format("The game object `{0}' is not found.", path));
        }
        return found;
    }

    public static T LoadAsset<T>(string path, bool enforceExisting = false) where T : UnityEngine.Object
    {
        var asset = Resources.Load(path, typeof(T)) as T;
        if (enforceExisting && !asset)
        {
            throw new InvalidOperationException(string.Format("The asset `{0}' is not found.", path));
        }
        return asset;
    }

    /// <summary>The components of type T on the game objects, skipping objects without one.</summary>
    public static IEnumerable<T> Components<T>(this IEnumerable<GameObject> gameObjects)
    {
        return gameObjects.Where(go => go).Select(go => go.GetComponent(typeof(T))).Where(c => c).Cast<T>();
    }

    public static IEnumerable<GameObject> GameObjects<T>(this IEnumerable<T> components) where T : Component
    {
        return components.Where(c => c).Select(c => c.gameObject);
    }

    /// <summary>The components of the object that implement the interface T.</summary>
    public static IEnumerable<T> Interfaces<T>(this Component component) where T : class
    {
        return component.GetComponents(typeof(T)).Cast<T>();
    }

    /// <summary>Drops the objects that were destroyed (or are null).</summary>
    public static IEnumerable<T> Existing<T>(this IEnumerable<T> objects) where T : UnityEngine.Object
    {
        return objects.Where(o => o);
    }

    public static T ChooseOne<T>(this IEnumerable<T> items, System.Random random)
    {
        var list = items.ToList();
        return list.Count == 0 ? default(T) : list[random.Next(list.Count)];
    }

    /// <summary>The items in random order, drawn from the generator when one is given.</summary>
    public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> items, System.Random random = null)
    {
        var list = items.ToList();
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = random != null ? random.Next(i + 1) : UnityEngine.Random.Range(0, i + 1);
            var t = list[i]; list[i] = list[j]; list[j] = t;
        }
        return list;
    }
}
