using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One downloaded image kept in memory with the material that shows it, and the callers that
/// wait for it while it loads.
/// </summary>
public class TextureMemcache
{
	public Texture2D texture;
	public Material material = new Material(Shader.Find("ex2D/Alpha Blended Custom"));
	public List<ImageSuccess> onCompleteList = new List<ImageSuccess>();
	public List<ImageFail> onFailList = new List<ImageFail>();
}
