using UnityEngine;

/// <summary>
/// Rebinds the materials of a downloaded object to this build's shaders, found by name, as a
/// bundle's shaders are not the build's own.
/// </summary>
public static class ShaderReplacer
{
	public static void Apply(GameObject root)
	{
		foreach (Renderer renderer in root.GetComponentsInChildren<Renderer>(true))
		{
			foreach (Material material in renderer.sharedMaterials)
			{
				if (material != null && material.shader != null)
				{
					material.shader = Shader.Find(material.shader.name);
				}
			}
		}
	}
}
