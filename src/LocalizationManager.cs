/*
 * Keeps the Inspector-set localization atlas, language override and per-language material lists
 * alive across scenes, and maps the device language to a Language value. The texture and material
 * methods work on arrays the caller passes in: LoadTexture fills main textures from Resources,
 * UnloadTexture releases them, and UnloadMaterial clears the slots a level does not use.
 */
using System.Collections.Generic;
using System;

using UnityEngine;

public class LocalizationManager : Singleton<LocalizationManager>
{
	private static readonly string UISCENE_ATLAS = "Localize";
	private static readonly string INGAME_ATLAS = "Ingame";	
	private static readonly string UISCENE_ATLAS_EN = "Localize_en";
	private static readonly string INGAME_ATLAS_EN = "Ingame_en";	
	
	/**
	 * Inspectorから変更するとそちらが優先されます。
	 */
	[SerializeField]
	exAtlas m_LocalizeAtlas;
    [SerializeField]
    exAtlas m_LocalizeAtlasEn;
    
	[SerializeField]
	List<string> m_TextureNameSuffixList;

	/**
	 * マテリアル
	 */
		[SerializeField]
		Material[] m_MaterialsJp;
		
		[SerializeField]
		Material[] m_MaterialsEn;
		
	    [SerializeField]
		Material[] m_MaterialsKr;
		
	    [SerializeField]
		Material[] m_MaterialsCh;

	[SerializeField]
	Language m_LanguageOverride = Language.MAX_NUM;

	public List<string> TextureNameSuffixList
	{
		get { return m_TextureNameSuffixList; }
	}
	
	protected override void Initialize()
	{
		// Unused assets are unloaded and a garbage collection is forced only when no atlas was
		// assigned in the Inspector.
		if (m_LocalizeAtlas != null)
		{
			return;
		}
		
	    UnityEngine.Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(gameObject);
	}
	
	/**
	 * ローカライズ対応のatlasを返す
	 */
	public exAtlas GetLocalizedAtlas()
	{
		return m_LocalizeAtlas;
	}
	
	/**
	 * システムから言語を取得
	 */
	public Language GetSystemLanguage()
	{
	    if(m_LanguageOverride!=Language.MAX_NUM) {
	        return(m_LanguageOverride);
	    }
		switch (Application.systemLanguage)
		{
		case SystemLanguage.Japanese:
			return Language.JA;
		case SystemLanguage.Korean:
			return Language.KR;
		case SystemLanguage.Chinese:
			return Language.CH;
		}
		// Every device language other than Japanese, Korean and Chinese, e.g. French, gives EN.
		return Language.EN;
	}
	
	public void LoadTexture(Material[] materials) {
	    foreach(var material in materials) {
	        // The material's name is used as the Resources path; if no Texture2D is found there,
	        // the cast yields null and the material is left without a main texture.
	        var tex = Resources.Load(material.name, typeof(Texture2D)) as Texture2D;
	        material.SetTexture("_MainTex", tex);
	    }
	}
	
	public void UnloadTexture(Material[] materials) {
	    foreach(var material in materials) {
	        if(material.mainTexture==null) {
	            continue;
	        }
	        Resources.UnloadAsset(material.mainTexture);
	        material.mainTexture = null;
	    }
	    
	    materials = null;
	}
        
    public void UnloadMaterial(string levelName, Material[] materials) {
        // Slots are nulled in the caller's own array: UIScene keeps names containing "Localize",
        // Battle keeps names containing "InGame" (case matters), and any other level clears every
        // slot.
        for (int i = 0; i < materials.Length; i++) {
            if(levelName=="UIScene") {
	            if(materials[i].name.IndexOf("Localize")<0) {
	                materials[i] = null;
	            }           
	        }
            else if(levelName=="Battle") {
	            if(materials[i].name.IndexOf("InGame")<0) {
	                materials[i] = null;
	            }           
	        } else {
	            materials[i] = null;
	        }
        }
    }
}
