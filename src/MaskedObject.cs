/*
 * Draws every material under this object at render queue 3010 and gives child TextMesh materials a
 * custom text shader. The original queue and shader values are kept in two dictionaries. Awake
 * applies the change. Disable restores only the entries still found among current children.
 * RestoreAll restores every saved entry wherever it now is. OnDestroy runs Disable.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaskedObject : MonoBehaviour {
	private const int renderQueueForMask = 3010;
	
	private Dictionary<Material, int> defaultRenderQueueDic;
	private Dictionary<TextMesh, Shader> defaultShaderDic;
	
	// Use this for initialization
	protected void Awake () {
		defaultRenderQueueDic = new Dictionary<Material, int>();
		defaultShaderDic = new Dictionary<TextMesh, Shader>();
		Enable();
	}
	
	// 文字とか装飾とかののRender Queueを一時的に変更する
	public void Enable()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach(Renderer renderer in renderers)
		{
			// renderer.materials returns per-renderer material instances, and those instances
			// become the dictionary keys.
			foreach(Material material in renderer.materials)
			{
				// Only the first value seen is saved, so a second Enable does not record 3010 as
				// the original.
				if(!defaultRenderQueueDic.ContainsKey(material))
				{
					defaultRenderQueueDic[material] = material.renderQueue;
				}
				material.renderQueue = renderQueueForMask;
			}
		}
		
		TextMesh[] textMeshes = GetComponentsInChildren<TextMesh>();
		foreach(TextMesh tm in textMeshes)
		{
			if(!defaultShaderDic.ContainsKey(tm))
			{
				defaultShaderDic[tm] = tm.renderer.material.shader;
			}
			// The shader is looked up by name each time.
			tm.renderer.material.shader = Shader.Find("GUI/Custom Text Shader");
		}
	}
	
	// 文字とか装飾とかののRender Queueをすでに退避されてる分だけ戻す
	public void Disable()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach(Renderer renderer in renderers)
		{
			foreach(Material material in renderer.materials)
			{
				if(defaultRenderQueueDic.ContainsKey(material))
				{
					material.renderQueue = defaultRenderQueueDic[material];
					// Removing the entry after restoring makes a second Disable skip this
					// material.
					defaultRenderQueueDic.Remove(material);
				}
			}
		}
		
		TextMesh[] textMeshes = GetComponentsInChildren<TextMesh>();
		foreach(TextMesh tm in textMeshes)
		{
			if(defaultShaderDic.ContainsKey(tm))
			{
				tm.renderer.material.shader = defaultShaderDic[tm];
				defaultShaderDic.Remove(tm);
			}
		}
	}
	
	// 強制的に全部戻す
	public void RestoreAll()
	{
		// This iterates the saved keys rather than current children, so materials that have left
		// the hierarchy are restored too.
		foreach(var data in defaultRenderQueueDic)
		{
			data.Key.renderQueue = data.Value;
		}
		defaultRenderQueueDic.Clear();
		
		foreach(var data in defaultShaderDic)
		{
			data.Key.renderer.material.shader = data.Value;
		}
		defaultShaderDic.Clear();
	}
	
	void OnDestroy()
	{
		Disable();
	}
}
