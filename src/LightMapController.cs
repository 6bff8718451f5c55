/*
 * Swaps the far lightmap texture of the scene's first lightmap entry, using either the serialized
 * texture or one passed in.
 */
using UnityEngine;

public class LightMapController : MonoBehaviour {
	[SerializeField]
	private Texture2D m_FarLightMap;

	public void UpdateLightmap()
	{
		LightmapData[] lightMap = LightmapSettings.lightmaps;
		// Both overloads assume at least one lightmap entry. Assigning the array back is what
		// applies the change.
		lightMap[0].lightmapFar = m_FarLightMap;
		LightmapSettings.lightmaps = lightMap;
	}

	public void UpdateLightmap(Texture2D farLightMap)
	{
		LightmapData[] lightMap = LightmapSettings.lightmaps;
		lightMap[0].lightmapFar = farLightMap;
		LightmapSettings.lightmaps = lightMap;
	}


	#region プロパティ
	public Texture2D FarLightMap
	{
		get { return m_FarLightMap; }
		set { m_FarLightMap = value; }
	}

	#endregion
}
