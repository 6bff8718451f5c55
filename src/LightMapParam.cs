/*
 * Serializable asset that only stores lightmap bake settings: ambient occlusion, bounces, final
 * gather, atlas size, resolution, quality, sky light and compression.
 */
using UnityEngine;

public class LightMapParam : ScriptableObject
{
	public float m_AoAmount;
	public float m_AoContrast;
	public float m_AoMaxDistance;
	public float m_BounceBoost;
	public float m_BounceIntensity;
	public int m_Bounces;
	public float m_FinalGatherContrastThreshold;
	public float m_FinalGatherGradientThreshold;
	public int m_FinalGatherInterpolationPoints;
	public int m_FinalGatherRays;
	public float m_LastUsedResolution;
	public bool m_LockAtlas;
	public int m_MaxAtlasHeight;
	public int m_MaxAtlasWidth;
	public int m_Padding;
	public LightmapBakeQuality m_Quality;
	public float m_Resolution;
	public Color m_SkyLightColor;
	public float m_SkyLightIntensity;
	public bool m_TextureCompression;

	/// <summary>
	/// Two-level bake quality held in m_Quality; nothing here reads it.
	/// </summary>
	public enum LightmapBakeQuality
	{
		High,
		Low
	}
}
