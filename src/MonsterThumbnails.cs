/*
 * ScriptableObject asset holding the bundled monster thumbnail textures, which are searched by
 * name.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterThumbnails : ScriptableObject
{
	public List<Texture2D> thumbnails = new List<Texture2D>();
}
