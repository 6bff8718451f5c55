/*
 * Instantiates a prefab as a child of this object, either from a directly assigned prefab or from
 * a Resources path. The path wins when both are set. The class runs in edit mode, so the child
 * also appears in the editor. Init builds the child, resets its local transform, optionally copies
 * this object's layer, renames it and pushes a name prefix down to nested locators. OnEnable and
 * GetInstance both call Init when no instance exists. GetInstance caches one component of the last
 * requested type, and the instance setter drops that cache when the instance is cleared.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
[Serializable]
public class PrefabLocator : MonoBehaviour
{
	private const string placeholdersName = "PrafabLocator Placeholders (This will be deleted automatically)";


	[SerializeField]
	private GameObject prefab;
	
	[SerializeField]
	private string resourcesPath;
	private string previousResourcesPath;

	/// <summary>
	/// Static, so it is shared by every locator. DestroyInstance destroys it once it has no
	/// children left.
	/// </summary>
	public static GameObject holder;

	[SerializeField]
	private bool useLocatorLayer = false;

	[SerializeField]
	private string m_AssignName = string.Empty;

	[SerializeField]
	private string m_AssignNameHeader = string.Empty;

	private object __componentCache = null;
	private GameObject __instance = null;
	protected GameObject instance
	{
		get { return __instance; }
		set 
		{
			__instance = value;
			// Clearing the instance also clears the component cache, so GetInstance cannot hand
			// back a component of the old object.
			if(__instance == null)
			{
				__componentCache = null;
			}
		}
	}

	protected string AssignNameHeader
	{
		set
		{
			m_AssignNameHeader = value;

			// セット時点でインスタンスとか持ってる場合は先頭に探して持ってなかったら付ける
			if ((instance != null) && (string.IsNullOrEmpty(value) == false) && (instance.name.IndexOf(value) != 0))
			{
				// For example, header "A_" and name "Foo" give "A_Foo". A name that already starts
				// with "A_" is left alone, so repeated assignment does not stack prefixes.
				instance.name = value + instance.name;
			}
		}
	}


    public T GetInstance<T>() where T:UnityEngine.Component
    {
        if (instance == null)
		{
            Init();
		}

        // Only one component is cached at a time. Asking for a different type replaces the cached
        // one, so alternating requests for two types call GetComponent on each request. If the
        // lookup returns null, the next call looks it up again.
        if (__componentCache == null || __componentCache.GetType() != typeof(T))
		{    
            __componentCache = instance.GetComponent<T>();
		}

		return (__componentCache as T);
    }

    /// <summary>
    /// Destroys the current instance. The next GetInstance or OnEnable then builds a fresh one
    /// through Init.
    /// </summary>
    public void ClearCache<T>() where T : UnityEngine.Component
    {
        // インスタンスを破棄
        GameObject.Destroy(instance);
        instance = null;

        // キャッシュをクリアする
        if (__componentCache != null && __componentCache.GetType() == typeof(T))
            __componentCache = null;
    }

    void Awake()
    {
    
    }
	
	void OnEnable()
	{	
		if (instance == null)
		{	Init();}	
	}
	
    void Init()
	{
		// Any scene object named placeholdersName is destroyed before each build.
		DestroyPlaceholdersInScene();

		GameObject source = GetObjectSource();
		if (source == null)
		{
			return;
		}

		// An older instance is destroyed immediately, so running Init again still leaves a single
		// child.
		if (instance != null)
		{	DestroyImmediate(instance);}
			
		instance = (GameObject)Instantiate(source);
		// The instance is parented first, then its local position, rotation and scale are reset.
		// This makes the child sit exactly on the locator.
		instance.transform.parent = transform;
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localRotation = Quaternion.identity;
		instance.transform.localScale = Vector3.one;

		
		if (useLocatorLayer)
		{	instance.SetLayer(gameObject.layer);}
		
		if (string.IsNullOrEmpty(m_AssignName) == false)
		{
			// The assigned name replaces the clone name before any header is prefixed. With both
			// set, the result is the header followed by the assigned name.
			instance.name = m_AssignName;
		}

		if (string.IsNullOrEmpty(m_AssignNameHeader) == false)
		{
			instance.name = m_AssignNameHeader + instance.name;

			// インスタンス以下のロケーターにも繋げる
			PrefabLocator[] childLocators = instance.GetComponentsInChildren<PrefabLocator>();
			foreach (PrefabLocator locator in childLocators)
			{
				// Going through the AssignNameHeader setter renames nested locators' instances
				// that already exist. Nested locators that build later use the stored header in
				// their own Init.
				locator.AssignNameHeader = m_AssignNameHeader;
			}

		}



		// A hook for subclasses, reached only after a source was found and the instance was built.
		OnInstanceCreated();
    }
	
	void DestroyInstance()
	{
		// In play mode this returns at once and destroys nothing.
		if (Application.isPlaying)
		{	return;	}
		
		if (instance != null)
		{	
			DestroyImmediate(instance);	
			instance = null;
		}
		
		if ((holder != null) && (holder.transform.childCount == 0))
		{	
			DestroyImmediate(holder);	
			holder = null;
		}
	}
	
	void DestroyPlaceholdersInScene()
	{
		GameObject placeholders = GameObject.Find(placeholdersName);
		if (placeholders != null)
		{	DestroyImmediate(placeholders);}
	}
	
	GameObject GetObjectSource()
	{
		// Returns null when both the prefab and the path are unset. A path that fails to load logs
		// an error and also returns null. In either case Init leaves any existing instance
		// untouched.
		if (prefab == null && string.IsNullOrEmpty(resourcesPath))
		{	return null;}
		
		GameObject source = null;
		if (string.IsNullOrEmpty(resourcesPath))
		{
			source = prefab;
		}
		else
		{
			source = Resources.Load(resourcesPath) as GameObject;
			if (source == null)
			{
				Debug.LogError("[PrefabLocator] Can't find in Resources folders : "+resourcesPath);
				return null;
			}

            previousResourcesPath = resourcesPath;
		}

		return source;
	}
	
	public bool loadFromResources { get { return !string.IsNullOrEmpty(resourcesPath); } }
	
	
	
	
	/// ===================================================================================
	/// 変換で使ったりするときオブジェクトをパブリッシュ時に削る
	/// ===================================================================================
	
	public void ForceUnloadPrefab()
	{
		if (prefab == null)
		{	return;	}

		// Destroys the prefab asset itself, not an instance, because allowDestroyingAssets is
		// passed as true.
		DestroyImmediate(prefab, true);	
	}
	/// ===================================================================================
	
	
    

    protected virtual void OnInstanceCreated() { }
	protected virtual void OnDrawGizmosImpl()	{}
}
