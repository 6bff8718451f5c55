/*
 * Pools effect instances per resource path. LoadEffect, using Resources, or RegisterEffect, using
 * a given prefab, records the prefab and fills that path's queue with inactive pre-made copies.
 * CreateEffect takes one from the queue and activates it, or instantiates a new one when the queue
 * is empty. DestroyEffect resets an effect, deactivates it and puts it back in its path's queue.
 * UnloadEffect destroys the queued copies and forgets the prefab. Initialize also loads the two
 * effect parameter assets.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// エフェクトを生成するクラス
///   LoadEffect     : エフェクトをロードする
///   CreateEffect   : エフェクトを作る
///   DestroyEffect  : エフェクトを壊す
///   として動作する
///   再利用できるようにエフェクトのプールを使って色々やっています
/// </summary>
public class EffectManager : Singleton<EffectManager>
{
	/// <summary>
	/// Prefix used for the two parameter assets; effect paths given to the other methods are used
	/// as they are.
	/// </summary>
	public const string DIRECTORY_PATH = "Effects/";		// エフェクトの格納ディレクトリのパス
	
    private EffectParameter				m_effectParam;
	private EffectParameter_US			m_effectParam_US;
	
	/// <summary>
	/// エフェクト用パラメータ
	/// </summary>
	public EffectParameter EffectParam
	{
		get { return  m_effectParam; }
	}

	protected override void Initialize()
	{
		string path = DIRECTORY_PATH + "EffectParameter_JA";
		// Resources.Load gives null for a missing asset, and the as-cast keeps it null; the debug
		// log is written either way.
		m_effectParam = Resources.Load(path, typeof(EffectParameter)) as EffectParameter;
        
		_logger.LogDebug("EffectParameter `{0}' loaded.", path);
		USInitialize();
	}

	void USInitialize()
	{
		string path = DIRECTORY_PATH + "EffectParameter_US";

		m_effectParam_US = Resources.Load (path, typeof(EffectParameter_US)) as EffectParameter_US;

		_logger.LogDebug ("EffectParameter `{0}' loaded.", path);
	}

	public EffectParameter_US EffectParamUS
	{
		get { return m_effectParam_US; }
	}

    /// <summary>
    /// Keyed by effect path. Load and register add a prefab and an empty queue together, and every
    /// pooled instance's Path names its queue.
    /// </summary>
    Dictionary<string, GameObject>                  m_EffectPrefabs         = new Dictionary<string, GameObject>();
    Dictionary<string, Queue<EffectBase>>           m_EffectBuffer          = new Dictionary<string, Queue<EffectBase>>();
	private static Logger                           _logger                 = Logging.GetLogger("root.effect-manager");

    /// <summary>
    /// Addしたプリファブにキャッシュ用のエフェクトを追加する
    /// </summary>
    public void AddCache(string path, int cache_num)
    {
        // Works only after LoadEffect or RegisterEffect for the same path; otherwise it logs and
        // adds nothing.
        if( !m_EffectPrefabs.ContainsKey( path ) ) 
		{
			_logger.LogError("Effect `{0}' not loaded.", path);
			return ;
		}
        
        GameObject effectPrefab = m_EffectPrefabs[path];
        
        if (effectPrefab != null)
        {
            // エフェクト中にEffectBaseない場合はだめ
            if (null == effectPrefab.GetComponent<EffectBase>())
            {
                _logger.LogError("EffectBase not found in the effect `{0}'.", path);
                return;
            }

            //指定された数のエフェクトのキャッシュを登録する
            for( int count = 0; count<cache_num;count++ )
            {
                //エフェクトの生成
                GameObject obj = Instantiate(effectPrefab) as GameObject;

                if( obj != null )
                {
                    EffectBase effectBase = obj.GetComponent<EffectBase>();
                    // Path must be set before DestroyEffect, because DestroyEffect chooses the
                    // queue by Path.
                    effectBase.Path = path;

                    // ReSharper disable once Unity.InefficientPropertyAccess
                    effectBase.transform.parent = this.transform;

                    // バッファに登録
                    DestroyEffect(effectBase);
                }
            }
        }
    }
    
    /// <summary>
    /// エフェクトを登録する
    /// </summary>
    public bool RegisterEffect(GameObject effectPrefab, string path, int cache_num = 1)
    {
		if (null == effectPrefab)
		{
			return false;
		}
        
        if (string.IsNullOrEmpty(path))
        {
            return false;
        }
        
        // Zero or negative counts are rejected here, while LoadEffect accepts 0 and simply
        // pre-makes no copies.
        if (0 >= cache_num)
        {
            return false;
        }
        
        // An existing path returns true but ignores the new prefab and count; AddCache is the way
        // to add copies later.
        if (m_EffectPrefabs.ContainsKey(path))
        {
            return true;
        }

        // エフェクト中にEffectBaseがない場合はダメ
        if (null == effectPrefab.GetComponent<EffectBase>())
        {
            _logger.LogError("EffectBase not found in the effect `{0}'.", path);
            return false;
        }
        
        m_EffectPrefabs.Add(path, effectPrefab);
        m_EffectBuffer.Add(path, new Queue<EffectBase>());

        //指定された数のエフェクトのキャッシュを登録する
        for (int count = 0; count < cache_num; count++)
        {
            //エフェクトの生成
            GameObject obj = Instantiate(effectPrefab) as GameObject;
            
            if( obj != null )
            {
                EffectBase effectBase = obj.GetComponent<EffectBase>();
                effectBase.Path = path;

                // ReSharper disable once Unity.InefficientPropertyAccess
                effectBase.transform.parent = this.transform;

                // バッファに登録
                DestroyEffect(effectBase);
            }
        }

		_logger.LogDebug("The effect `{0}' loaded.", path);
        return true;
    }
    
    /// <summary>
    /// 登録したエフェクトを解除する
    /// </summary>
    public void UnregisterEffect(string path)
    {
        // Same as UnloadEffect without Resources.UnloadUnusedAssets.
        UnloadEffect(path, false);
    }
    
    /// <summary>
    /// エフェクトをロードする
    /// </summary>
    public bool LoadEffect(string path, int cache_num = 1)
    {
        if (string.IsNullOrEmpty(path))
        {
            _logger.LogWarning("The effect path is null or empty.");
            return false;
        }

        // An already loaded path returns true without adding copies, whatever cache_num is.
        if (m_EffectPrefabs.ContainsKey(path))
        {
            return true;
        }
        
        GameObject effectPrefab = Resources.Load(path, typeof(GameObject)) as GameObject;
        
        // ロードしたエフェクトが空だったら、処理終了
        if (effectPrefab != null)
        {
            // エフェクトにEffectBaseがない場合はだめ
            if (null == effectPrefab.GetComponent<EffectBase>())
            {
                _logger.LogError("EffectBase not found in the effect `{0}'.", path);
                return false;
            }
            
            // ロードしたエフェクトに名前を設定
            m_EffectPrefabs.Add(path, effectPrefab);
            m_EffectBuffer.Add(path, new Queue<EffectBase>());

            //指定された数のエフェクトのキャッシュを登録する
            for( int count = 0; count<cache_num;count++ )
            {
                //エフェクトの生成
                GameObject obj = Instantiate(effectPrefab) as GameObject;

                if( obj != null )
                {
                    EffectBase effectBase = obj.GetComponent<EffectBase>();
                    effectBase.Path = path;

                    // ReSharper disable once Unity.InefficientPropertyAccess
                    effectBase.transform.parent = this.transform;

                    // バッファに登録
                    DestroyEffect(effectBase);
                }
            }
            
            _logger.LogDebug("The effect `{0}' loaded.", path);
            return true;
        }
        else
        {
            _logger.LogWarning("Effect `{0}' not found.", path);
            return false;
        }
    }
    
    /// <summary>
    /// エフェクトをアンロードする
    /// </summary>
    public void UnloadEffect(string path, bool unload_option = false)
    {
        // エフェクトのデータバッファを破棄する
        if (m_EffectBuffer.ContainsKey(path))
        {
            Queue<EffectBase> effect_buffer = m_EffectBuffer[path];
            
            // エフェクトのデータバッファを破棄する
            while (0 < effect_buffer.Count)
            {
                EffectBase effectBase = effect_buffer.Dequeue();
                
                if( effectBase != null )
                {
                    Destroy(effectBase.gameObject);
                }
            }
            
            effect_buffer.Clear();
            m_EffectBuffer.Remove(path);
        }
        
        // エフェクトチャンクを破棄
        if (m_EffectPrefabs.ContainsKey(path))
        {
            m_EffectPrefabs.Remove(path);
        }
        
        // Optional because unloading unused assets is a slow whole-project operation.
        if( unload_option ) { Resources.UnloadUnusedAssets(); }
    }
    
    /// <summary>
    /// 全てのエフェクトをアンロード
    /// </summary>
    public void UnloadAllEffect()
    {
        // Keys are copied first, because UnloadEffect removes entries from m_EffectPrefabs while
        // the loop runs.
        List<string> key_collection = new List<string>(m_EffectPrefabs.Keys);
        
        foreach (string path in key_collection)
        {
            UnloadEffect(path);
        }
        
        // Clears both dictionaries, unloads unused assets and forces a GC collection.
        m_EffectBuffer.Clear();
        m_EffectPrefabs.Clear();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// エフェクトを作る
    /// </summary>
    public EffectBase CreateEffect(
            string		effect_path,
            Vector3		position,
            Quaternion	rotation )
    {
        // エフェクトのロードに失敗していたら処理終了
        if( !m_EffectPrefabs.ContainsKey( effect_path ) && !LoadEffect( effect_path ) )
        {
            return  null;
        }

        if( m_EffectBuffer.ContainsKey( effect_path ) && m_EffectBuffer[ effect_path ].Count > 0 )
        {
            // エフェクトデータのキャッシュから取得する
            EffectBase effectBase = m_EffectBuffer[ effect_path ].Dequeue();
            effectBase.Path = effect_path;
            // Pooled effects are children of the manager, so position and rotation here are
            // relative to its transform. New instances below get them in world space.
            effectBase.transform.localPosition = position;
            effectBase.transform.localRotation = rotation;
            
            // 非アクティブだったらアクティブにする
            if (!effectBase.gameObject.activeInHierarchy)
            {
                effectBase.gameObject.SetActive(true);
            }

            return  effectBase;
        }
        else
        {
			// 生成の際のポジション、ローテーションは渡して、クリエイト後にこの辺の値を初期化したほうが
			// 処理が軽くなるため、こうしています
            GameObject obj = Instantiate(m_EffectPrefabs[ effect_path ], position, rotation) as GameObject;
            
            if( null == obj )
            {
                return  null;
            }
            
            EffectBase effectBase = obj.GetComponent<EffectBase>();
            
            if( null == effectBase )
            {
                Destroy( obj );
                return  null;
            }

            effectBase.Path = effect_path;
            
            // バッファが無い場合は生成しておく
            if (!m_EffectBuffer.ContainsKey(effect_path))
            {
                m_EffectBuffer.Add(effect_path, new Queue<EffectBase>());
            }

            return  effectBase;
        }
    }
    
    /// <summary>
    /// エフェクトを作る
    /// </summary>
    public EffectBase CreateEffect(string path)
    {
        return CreateEffect(path, Vector3.zero, Quaternion.identity);
    }

	// Effect with position only
	public EffectBase CreateEffect(string path, Vector3 position)
	{
		return CreateEffect(path, position, Quaternion.identity);
	}

    /// <summary>
    /// エフェクトを壊す
    /// </summary>
    public void DestroyEffect(EffectBase effect)
    {
        // Each instance should be returned once; a second call would queue the same object twice.
        if( null == effect )
        {
            return;
        }
		        
		Transform t 	= effect.transform;
		// Reparents under the manager and resets position, rotation and scale before deactivating,
		// so a reused effect starts from a known state.
		t.parent 		= this.transform;
		t.position 		= Vector3.zero;
		t.rotation 		= Quaternion.identity;
		t.localScale 	= Vector3.one;
		
		effect.gameObject.SetActive( false );				
        
		// キャッシュがあったらそれに入れておく
        if (m_EffectBuffer.ContainsKey(effect.Path))
        {
            m_EffectBuffer[effect.Path].Enqueue(effect);
        }
    }
}
