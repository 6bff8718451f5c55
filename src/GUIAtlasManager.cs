/*
 * A persistent singleton that assigns textures to atlas materials per scene group and unloads them
 * again. A target matches every group whose name contains it. Loading is spread over frames, and
 * clearing m_Enable turns every entry point into a no-op. On creation it loads the groups for the
 * level that is currently loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIAtlasManager : Singleton<GUIAtlasManager>
{
	/// <summary>
	/// アトラス情報
	/// </summary>
	[System.Serializable]
	private class SceneAtlasData
	{
		public string name;

		public List<AtlasData> data = new List<AtlasData>();
	}
	
	/// <summary>
	/// アトラス情報
	/// </summary>
	[System.Serializable]
	private class AtlasData
	{
		public Material mat;

		public Texture tex;
	}

	/// <summary>
	/// シーン名アトラス情報リスト
	/// </summary>
	[SerializeField]
	private List<SceneAtlasData> m_AtlasDataList = new List<SceneAtlasData>();

	/// <summary>
	/// 無効化フラグ
	/// </summary>
	[SerializeField]
	private bool m_Enable = true;

	/// <summary>
	/// シーン名キャッシュ用の名前キー
	/// </summary>
	private static Dictionary<SceneManager.Scene,string> ATLAS_SCENE_KEY = new Dictionary<SceneManager.Scene, string>()
	{
		{SceneManager.Scene.Splash,"Splash"},
		{SceneManager.Scene.UIScene,"UIScene"},
		{SceneManager.Scene.Battle,"Battle"},
	};

	protected override void Initialize()
	{
		DontDestroyOnLoad(gameObject);
		// Survives scene loads, so later scenes call LoadAtlases and UnloadAtlases on this
		// instance.
		LoadAtlases(Application.loadedLevelName);
	}

	public void LoadAtlases(SceneManager.Scene target)
	{
		if(!m_Enable)
		{
			return;
		}

		string name = string.Empty;

		// Scenes that are missing from the map are ignored.
		if(ATLAS_SCENE_KEY.TryGetValue(target,out name))
		{
			LoadAtlases(name);
		}
	}

	public void LoadAtlases(string target)
	{
		if(!m_Enable)
		{
			return;
		}

		// Substring match: the target "Battle" would match groups named both "Battle" and
		// "BattleResult". Find only checks that some group matches before the coroutine starts.
		if(m_AtlasDataList.Find((SceneAtlasData d)=>
		                        {
			return d.name.Contains(target);
		}) != null)
		{
			StartCoroutine(LoadAtlasTextures(target));
		}
	}

	private IEnumerator LoadAtlasTextures(string target)
	{
		if(!m_Enable)
		{
			yield break;
		}

		foreach(SceneAtlasData data in m_AtlasDataList)
		{
			if(!data.name.Contains(target))
			{
				continue;
			}

			// Waits one frame before starting each matching group's load.
			yield return null;

			StartCoroutine(LoadAtlas(data));
		}
	}

	private IEnumerator LoadAtlas(SceneAtlasData datas)
	{
		if(!m_Enable)
		{
			yield break;
		}

		if(datas == null) yield break;

		foreach(AtlasData data in datas.data)
		{
			if(data.mat == null)
			{
				continue;
			}

			// A recorded texture marks the material as already loaded, so repeated loads skip it.
			if(data.tex != null) continue;

			// The texture is loaded from Resources under the material's name; if none is found,
			// the material stays unchanged and no frame is yielded.
			Texture2D _tex = Resources.Load(data.mat.name,typeof(Texture2D)) as Texture2D;

			if(_tex != null)
			{
				data.mat.mainTexture = _tex;
				data.tex = _tex;
				
				yield return null;
			}
		}
	}
	
	public void UnloadAtlases(SceneManager.Scene target)
	{
		if(!m_Enable)
		{
			return;
		}

		string name = string.Empty;

		if(ATLAS_SCENE_KEY.TryGetValue(target,out name))
		{
			UnloadAtlases(name);
		}
	}

	public void UnloadAtlases(string target)
	{
		if(!m_Enable)
		{
			return;
		}

		foreach(SceneAtlasData data in m_AtlasDataList)
		{
			if(!data.name.Contains(target))
			{
				continue;
			}

			UnloadAtlas(data);
		}
	}
	
	private void UnloadAtlas(SceneAtlasData datas)
	{
		if(!m_Enable)
		{
			return;
		}

		if(datas == null) return;

		foreach(AtlasData data in datas.data)
		{
			if(data.mat == null)
			{
				continue;
			}

			// Clears the record, so a later LoadAtlas loads this material's texture again.
			data.tex = null;

			Resources.UnloadAsset(data.mat.mainTexture);
			data.mat.mainTexture = null;
		}
	}
	
	public bool Enable
	{
		set { m_Enable = value; }
		get { return m_Enable; }
	}
}
