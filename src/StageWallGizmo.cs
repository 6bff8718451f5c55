/*
 * Editor-only helper that, while the object is selected, draws a blue ray from every vertex of
 * each child mesh along that vertex's normal.
 */
using UnityEngine;

public class StageWallGizmo : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.blue;
		var meshFilters = GetComponentsInChildren<MeshFilter>();
		if( meshFilters == null ) {
			return;
		}
		foreach( var meshFilter in meshFilters ) {
			var mesh = meshFilter.mesh;
			for( int i = 0; i < mesh.vertexCount; i++ ) {
				Vector3 normal = mesh.normals[i];
				Vector3 vert = transform.TransformPoint( mesh.vertices[i] );
				Gizmos.DrawRay( vert, normal );
			}
		}
	}
}
