/*
 * Shows a number as a row of digit quads, with an optional leading plus sign, by giving each quad
 * a mask texture and scrolling the texture vertically. Awake instantiates `digits` copies of a
 * Resources prefab under this transform. SetValue turns the numeric string into texture indices
 * and hides the quads it does not need. Update scrolls the shared material offset of every quad.
 * The offset field is static, so every instance shares it and each instance's Update adds to it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 獲得勲章数表示用
/// </summary>
public class AnimationedTextController : MonoBehaviour
{
	/// <summary>
	/// Digit values index textures directly, so entries 0–9 are read as digits and entry 10 as the
	/// plus sign.
	/// </summary>
	private const int PLUS_TEXTURE_INDEX = 10;
	
	[SerializeField] private int digits = 10;
	[SerializeField] private int font_size = 10;
	private float fontSize { get { return font_size; } }
	private List<GameObject> fontMeshes = new List<GameObject>();
	
	[SerializeField] private List<Texture2D> textures = new List<Texture2D>();
	
	void Awake()
	{
		fontMeshes.Capacity = digits;
		
		Object prefab = Resources.Load("Prefabs/UI/Menu/TextureScrolledFont", typeof(GameObject));
		
		for (int i = 0; i < digits; ++i) {
			GameObject font = Instantiate(prefab) as GameObject;
			font.transform.localScale = new Vector3(fontSize, font_size);
			font.transform.parent = this.transform;
			// Quads sit 0.8 font sizes apart: with font_size 10, quad i is at x = 8 * i.
			font.transform.localPosition = new Vector3(fontSize * 0.8f * i, 0, 0);
			font.SetLayer(this.gameObject.layer);
			this.fontMeshes.Add(font);
		}
	}
	
	// 指定のアルファ値で表示
	public void SetAlpha(float alpha)
	{
		foreach(var font in fontMeshes)
		{
			font.renderer.material.SetFloat("_Alpha", alpha);
		}
	}
	
	// 表示させる数
	public void SetValue(string s, bool use_plus = false)
	{
		int length = s.Length;
		if (use_plus) {
			++ length;
		}
		int[] n = new int[length]; // 数字の配列
		
		int ni = 0;
		if (use_plus) {
			n[ni ++] = PLUS_TEXTURE_INDEX;
		}
		// For s = "305" the loop below fills n with [3, 0, 5], most significant first; with
		// use_plus it is [10, 3, 0, 5].
		int value = int.Parse(s);
		
		// 下から数字を配列に格納
		for (int i = s.Length - 1; i >= 0; --i)
		{
			int number = 0;
			if(i == 0) {
				number = value % 10;
			}
			else {
				number = (value / (int) Mathf.Pow(10, i)) % 10;
			}
			
			n[ni ++] = number;
		}
		
		// Quads past n.Length are hidden; if n is longer than digits, only its first digits
		// entries are shown.
		for (int i = 0; i < digits; ++ i) {
			// 見せたい分だけ表示
			if (n.Length <= i) {
				fontMeshes[i].SetActive(false);
			}
			else {
				fontMeshes[i].SetActive(true);
				fontMeshes[i].renderer.material.SetTexture("_MaskTex", textures[n[i]]);
			}
		}
	}
	
	private static float m_OfsV;
	void Update()
	{
		// The offset wraps back into (0, 1]: 0.99 + 0.8 * 0.05 = 1.03 becomes 0.03.
		m_OfsV = m_OfsV + 0.8f * Time.deltaTime;
		if(m_OfsV > 1.0f){
			m_OfsV -= 1.0f;
		}
		
		for(int cnt=0; cnt < this.digits; cnt++)
		{
			if(this.fontMeshes[cnt] != null){
				if( (this.fontMeshes[cnt].renderer == null) ||(this.fontMeshes[cnt].renderer.sharedMaterial == null) ) continue;
				
				Vector2 ofs = new Vector2(0, m_OfsV);
				this.fontMeshes[cnt].renderer.sharedMaterial.mainTextureOffset = ofs;
			}
		}
	}
}
