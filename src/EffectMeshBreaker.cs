/*
 * At Awake, rewrites the mesh's normals and tangents so that each triangle's vertices carry one
 * random direction in their tangents and the triangle's centroid in their normals.
 */
using UnityEngine;

public class EffectMeshBreaker : MonoBehaviour {

  private Mesh  m_Mesh;

  void Awake() {
    MeshFilter m = GetComponent<MeshFilter>();

    if( m != null ) {
      // The shared mesh is modified in place, so every renderer using this mesh asset sees the
      // change.
      m_Mesh = m.sharedMesh;
  
      if( m_Mesh != null ) {
        Vector3[] cloneNormalAry  = m_Mesh.normals;
        Vector4[] cloneTangentsAry= m_Mesh.tangents;
        int[]     triangleAry     = m_Mesh.triangles;

        Vector3 direction = Vector3.zero;
        Vector3 center    = Vector3.zero;
        for( int i = 0; i < triangleAry.Length; ++i ) {
          if( i % 3 == 0 ) {
            // One random direction per triangle; before normalizing, z always lies between -0.5
            // and -0.2.
            direction = new Vector3( Random.Range( -1f, 1f ), Random.Range( -0.5f, 0.5f ), Random.Range( -0.5f, -0.2f ) );
            direction.Normalize();
            center    = m_Mesh.vertices[ triangleAry[ i ] ] + m_Mesh.vertices[ triangleAry[ i + 1 ] ] + m_Mesh.vertices[ triangleAry[ i + 2 ] ];
            center    = center / 3f;
          }
          int index       = triangleAry[ i ];
          cloneTangentsAry[ index ] = new Vector4( direction.x, direction.y, direction.z, 0f );
          // A vertex shared by several triangles keeps the values of the last triangle that lists
          // it.
          cloneNormalAry[ index ] = center;
        }

        m_Mesh.normals    = cloneNormalAry;
        m_Mesh.tangents   = cloneTangentsAry;
      }
    }
  }

	void Start () {
	}
}
