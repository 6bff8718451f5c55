/*
 * Works like MaskedObject: it moves child materials to render queue 3010 and switches child
 * TextMesh materials to the "GUI/Custom Text Shader US" shader. The originals are saved per
 * material and per text mesh. Awake applies the change and OnDestroy undoes it through Disable.
 * Disable restores only entries still under this object, while RestoreAll restores every saved
 * entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaskedObjectUS : MonoBehaviour {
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
			foreach(Material material in renderer.materials)
			{
				// Keeping the first value seen means repeated Enable calls never overwrite the
				// true original with 3010.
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
			// Shader.Find resolves the shader by name on every text mesh.
			tm.renderer.material.shader = Shader.Find("GUI/Custom Text Shader US");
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
					// The entry is dropped once restored, so Enable can record it again later.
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
		// RestoreAll uses the stored keys, so it also reaches objects no longer among the
		// children.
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
