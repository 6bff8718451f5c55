using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An atlas packed at runtime: its material and each frame's rect, keyed by frame name.
/// </summary>
public struct DynamicAtlasInfo
{
	public Material material;
	public Dictionary<string, Rect> uvs;
}
