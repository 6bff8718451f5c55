/*
 * Keeps one instance of the home map model under MapHomeLocator, along with its lightmap. SetupMap
 * ignores a null object and a repeat of the last version, and otherwise replaces the current
 * instance. Close destroys the instance and resets the version, so the next SetupMap rebuilds.
 */
using UnityEngine;


public class Menu_Model : EX2D_GUIController
{
	public GameObject MapHomeLocator;
	public LightMapController LightMap;

	private GameObject m_MapHomeInstance;
	/// <summary>
	/// -1 means nothing is loaded; DestroyModel resets it to -1.
	/// </summary>
	private int m_LatestVersion = -1;

	public void SetupMap(GameObject obj, Texture2D lightmap, int version)
	{
		if (obj == null) { return; }

		if (m_LatestVersion == version)
		{
			return;
		}

		DestroyModel();

		m_LatestVersion = version;

		m_MapHomeInstance = Instantiate(obj) as GameObject;
		m_MapHomeInstance.transform.parent = MapHomeLocator.transform;
		m_MapHomeInstance.transform.localPosition = Vector3.zero;
		m_MapHomeInstance.transform.localScale = Vector3.one;
		m_MapHomeInstance.SetLayer(LayerMaskDef.GUIModel);

		LightMap.UpdateLightmap(lightmap);
	}

	private void DestroyModel()
	{
		m_LatestVersion = -1;

		if (m_MapHomeInstance != null)
		{
			Destroy(m_MapHomeInstance);
			m_MapHomeInstance = null;
		}
	}

	protected override void OnLoadedData()
	{
		base.OnLoadedData();
	}

	public override void Close(string animationName)
	{
		base.Close(animationName);

		DestroyModel();
	}
}
