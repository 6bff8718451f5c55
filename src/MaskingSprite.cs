/*
 * On Awake, replaces the shader of this object's exSprite material, or its exSpriteBorder material
 * when there is no exSprite, with the shader named Custom/HideMask.
 */
using UnityEngine;

public class MaskingSprite : MonoBehaviour
{
	const string maskingShaderName = "Custom/HideMask";
	
	private void Awake()
	{
		Material material = null;
		exSprite sp = this.GetComponent<exSprite>();
		if( sp != null ) {
			material = sp.renderer.material;
		}
		else {
			exSpriteBorder spb = null;
			spb = this.GetComponent<exSpriteBorder>();
			// Without either component, spb is null here.
			material = spb.renderer.material;
		}
		
		
		material.shader = Shader.Find(maskingShaderName);
	}
}
