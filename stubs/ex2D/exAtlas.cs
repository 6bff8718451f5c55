// Stand-in for the ex2D sprite kit's atlas: the names of the elements packed in it, in order.
using System;
using UnityEngine;

public class exAtlas : ScriptableObject
{
    public string[] elementNames = new string[0];

    public int GetIndexByName(string name)
    {
        return Array.IndexOf(elementNames, name);
    }
}
