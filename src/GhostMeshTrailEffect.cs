using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// The ghost trail the wolf leaves while it recovers its soul: copies of its body mesh, in its
/// ghost materials, dropped where it stands a few times in a row, each fading away after a
/// moment. It also hands the mesh, materials and layer out to whoever builds ghosts.
/// </summary>
public class GhostMeshTrailEffect : MonoBehaviour, IGhostBuilder
{
	const int GHOST_COUNT = 4;
	const float GHOST_INTERVAL = 0.05f;
	const float GHOST_LIFE_TIME = 0.3f;

	public int OriginLayer
	{
		get { return gameObject.layer; }
		set { gameObject.layer = value; }
	}

	private SkinnedMeshRenderer BodyRenderer
	{
		get { return transform.root.GetComponentsInChildren<SkinnedMeshRenderer>().FirstOrDefault(); }
	}

	public Mesh GetMesh()
	{
		var body = BodyRenderer;
		return body ? body.sharedMesh : null;
	}

	public Material[] GetMaterials()
	{
		var body = BodyRenderer;
		return body ? body.materials : new Material[0];
	}

	public void PlayOneShot()
	{
		StartCoroutine(Trail());
	}

	IEnumerator Trail()
	{
		for (int i = 0; i < GHOST_COUNT; i++)
		{
			var ghost = new GameObject("Ghost");
			ghost.layer = OriginLayer;
			ghost.transform.position = transform.position;
			ghost.transform.rotation = transform.rotation;
			ghost.AddComponent<MeshFilter>().sharedMesh = GetMesh();
			ghost.AddComponent<MeshRenderer>().materials = GetMaterials();
			Destroy(ghost, GHOST_LIFE_TIME);
			yield return new WaitForSeconds(GHOST_INTERVAL);
		}
	}
}
