using System;
using UnityEngine;

/// <summary>
/// Shows a path field in the editor as an object picker under the root folder, limited to the
/// given file extensions.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ObjectToPathAttribute : PropertyAttribute
{
    public ObjectToPathAttribute(string root, string[] extensions)
    {
        Root = root;
        Extensions = extensions;
    }

    public string Root { get; private set; }

    public string[] Extensions { get; private set; }
}
