/*
 * Snapshots a GameObject into a list of keyed entries and writes such a list back. DumpGameObject
 * stores an optional transform entry, then one entry per restorable component: it is keyed by the
 * type name and holds the chosen fields followed by the Dump output. RestoreGameObject applies the
 * transform, sets fields back by key, passes each entry to Restore, and then calls OnRestored on
 * every handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Saves and restores the state of a stage object: for each restorable component one entry named
/// after its type, holding its [RestoreField] fields (all public fields of a [Restorable] one) and
/// what its IRestorable.Dump gives; and, unless left out, the object's position and rotation.
/// </summary>
public static class Restoration
{
    private const string TRANSFORM_KEY = "transform";
    private const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static List<RestorationStruct> DumpGameObject(GameObject gameObject, bool withoutTransform = false)
    {
        var result = new List<RestorationStruct>();
        if (!withoutTransform)
        {
            var t = gameObject.transform;
            // Position is stored as three floats and rotation as four quaternion floats in x, y,
            // z, w order, which is the order RestoreGameObject reads them back in.
            result.Add(new RestorationStruct(TRANSFORM_KEY, new List<RestorationStruct>
            {
                new RestorationStruct("position", new[] { t.position.x, t.position.y, t.position.z }),
                new RestorationStruct("rotation", new[] { t.rotation.x, t.rotation.y, t.rotation.z, t.rotation.w }),
            }));
        }
        foreach (var component in gameObject.GetComponents<Component>().Where(IsRestorable))
        {
            var values = Fields(component.GetType()).Select(f => new RestorationStruct(Key(f), f.GetValue(component))).ToList();
            var restorable = component as IRestorable;
            if (restorable != null)
            {
                foreach (DictionaryEntry entry in restorable.Dump())
                {
                    // Dump keys must be strings, or the cast throws. They share one list with the
                    // field entries, so a key equal to a field key gives two entries, and restore
                    // uses the first.
                    values.Add(new RestorationStruct((string)entry.Key, entry.Value));
                }
            }
            result.Add(new RestorationStruct(component.GetType().Name, values));
        }
        return result;
    }

    public static void RestoreGameObject(GameObject gameObject, RestorationStruct[] status)
    {
        var transform = Find(status, TRANSFORM_KEY);
        if (transform != null)
        {
            var p = (float[])transform.Find(r => r.key == "position").obj;
            var q = (float[])transform.Find(r => r.key == "rotation").obj;
            gameObject.transform.position = new Vector3(p[0], p[1], p[2]);
            gameObject.transform.rotation = new Quaternion(q[0], q[1], q[2], q[3]);
        }
        foreach (var component in gameObject.GetComponents<Component>().Where(IsRestorable))
        {
            // Entries are matched by type name only. Two components of one type both read the
            // first entry of that name, and a component with no entry is skipped.
            var values = Find(status, component.GetType().Name);
            if (values == null) continue;
            foreach (var field in Fields(component.GetType()))
            {
                var value = values.Find(r => r.key == Key(field));
                // SetValue stores the saved object as it is, so its type must fit the field.
                if (value != null) field.SetValue(component, value.obj);
            }
            var restorable = component as IRestorable;
            if (restorable != null) restorable.Restore(values);
        }
        // Runs after every component has been restored, so handlers see the finished state.
        foreach (IRestorationHandler handler in gameObject.GetComponents(typeof(IRestorationHandler)))
        {
            handler.OnRestored();
        }
    }

    private static List<RestorationStruct> Find(RestorationStruct[] status, string key)
    {
        var entry = status.FirstOrDefault(r => r.key == key);
        return entry == null ? null : entry.obj as List<RestorationStruct>;
    }

    private static bool IsRestorable(Component component)
    {
        var type = component.GetType();
        return component is IRestorable || type.IsDefined(typeof(RestorableClassAttribute), true) || type.IsDefined(typeof(RestorableAttribute), true);
    }

    private static IEnumerable<FieldInfo> Fields(Type type)
    {
        bool all = type.IsDefined(typeof(RestorableAttribute), true);
        // Walks up the hierarchy, stopping before MonoBehaviour, with DeclaredOnly at each level,
        // so each field is seen once, private fields of base classes included.
        for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (var f in t.GetFields(FIELDS | BindingFlags.DeclaredOnly))
            {
                if (f.IsDefined(typeof(RestoreFieldAttribute), false) || (all && f.IsPublic)) yield return f;
            }
        }
    }

    private static string Key(FieldInfo field)
    {
        // Example: a field named _speed whose attribute has no Key is stored under "_speed" only
        // when the attribute is absent; with the attribute, its Key is used.
        var attribute = (RestoreFieldAttribute)field.GetCustomAttributes(typeof(RestoreFieldAttribute), false).FirstOrDefault();
        return attribute != null ? attribute.Key : field.Name;
    }
}
