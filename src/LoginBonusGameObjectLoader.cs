/*
 * Loads a login bonus model asset through ResourceManager, instantiates it, and hands the instance
 * to the caller's callback. UnloadGameObject destroys the instance. Subclasses can adjust each new
 * instance through OnObjectInstantiated before the callback sees it.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoginBonusGameObjectLoader : ILoginBonusGameObjectLoarder
{

	private GameObject instance;
	
	#region ILoginBonusGameObjectLoarder implementation
    public void LoadLoginBonusGameObject(ILoginBonusData data, System.Action<GameObject> callback)
	{
		List<LoadCommand> requestList = new List<LoadCommand>();
		requestList.Add(new LoadCommand(data.ModelName, data.ModelVersion, false));

        Singleton<ResourceManager>.I.Load(requestList,
			(holders) => {
				// A null result or a missing key passes null to the callback, so callers must
				// handle null.
				if (holders == null || !holders.ContainsKey(data.ModelName)) {
					Debug.Log("[LoginBonusGameObjectLoader] Load " + data.ModelName + " failed.");
					callback(null);
					return;
				}
				GameObject prefab = (GameObject)holders[data.ModelName].Resource;
				// The field keeps only the latest instance, and UnloadGameObject destroys just
				// that one.
				instance = Object.Instantiate(prefab) as GameObject;
				this.OnObjectInstantiated(data, instance);
				callback(this.instance);
			});
	}
	
	protected virtual void OnObjectInstantiated(ILoginBonusData data, GameObject instance)
	{
	}
	
	public void UnloadGameObject()
	{
		if(instance == null) return;
		
		Object.Destroy(instance);
		instance = null;
	}
	#endregion
}
