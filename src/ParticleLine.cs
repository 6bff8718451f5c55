/*
 * Builds, every frame, a mesh of square quads facing the camera, spaced along a path, so the path
 * shows as a row of particles. Each quad is two triangles of six unshared vertices sized by m_Size
 * and offset along the camera's right and up axes, written into the one Mesh created in Awake and
 * handed to the MeshFilter. The properties only read and write the fields, with changes used on
 * the next Update.
 */
using UnityEngine;

/// <summary>
/// パーティクルで径路の表示
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class ParticleLine : MonoBehaviour {
    [SerializeField]
    private Vector3[] m_Path;             // 線の始点および線の終点の座標
    
    [SerializeField]
    private Camera m_RenderCamera;        // カメラ
    private Mesh m_Mesh;                  // メッシュ
    private MeshFilter m_MeshFilter;      // メッシュフィルター

    [SerializeField]
    private float m_Size = 1.0f; // パーティクルの大きさ

    [SerializeField]
    private int m_ParticleNum = 10; // パーティクルの数


    /// <summary>
    /// 初期化処理
    /// </summary>
    private void Awake() {
        m_Mesh = new Mesh();
        m_MeshFilter = GetComponent<MeshFilter>();
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    private void Update() {
        // At least two path points are needed; with fewer nothing is rebuilt and the last mesh
        // stays.
        if (m_Path.Length < 2) {
            return;
        }

        // レンダーカメラのright方向　
        Vector3 pos = m_RenderCamera.transform.right * m_Size * 0.5f;
        // レンダーカメラのup方向
        Vector3 up = m_RenderCamera.transform.up * m_Size * 0.5f;

        // Six vertices per particle, e.g. 10 particles give 60 vertices, colors, UVs and indices.
        int count = m_ParticleNum * 6;
        Vector3[] mesh_pos = new Vector3[count];
        Vector2[] uv       = new Vector2[count];
        Color[] colors     = new Color[count];
        int[] indeces      = new int[count];

        int index = 0;
        // Particle i sits at fraction i / m_ParticleNum along the path as sampled by iTween, so
        // with 10 particles the fractions run 0, 0.1 up to 0.9 and 1.0 is never reached.
        for (int i = 0; i < m_ParticleNum; i++) {
            indeces[index] = index;
            uv[index]      = new Vector2(1.0f, 1.0f);
            colors[index]  = Color.white;
            // First triangle: corners at +right+up, -right-up and +right-up; with m_Size 1 each
            // offset is 0.5 along its axis.
            mesh_pos[index] 
                           = iTween.PointOnPath(m_Path, (float)(i) / (float)(m_ParticleNum))
                               + pos + up;

            // The ++index in the left subscript is evaluated before the right side is read, so
            // each entry equals its own position and the indices run 0, 1, 2 in order.
            indeces[++index] = index;
            uv[index]  = new Vector2(0.0f, 0.0f);
            colors[index] = Color.white;
            mesh_pos[index] = iTween.PointOnPath(m_Path, (float)(i) / (float)(m_ParticleNum))
                                    - pos - up;

            indeces[++index] = index;
            uv[index]  = new Vector2(1.0f, 0.0f);
            colors[index] = Color.white;
            mesh_pos[index] = iTween.PointOnPath(m_Path, (float)(i) / (float)(m_ParticleNum))
                                     + pos - up;

            // Second triangle: -right+up, -right-up and +right+up, completing the square across
            // its diagonal; all vertices are white.
            indeces[++index] = index;
            uv[index]  = new Vector2(0.0f, 1.0f);
            colors[index] = Color.white;
            mesh_pos[index] = iTween.PointOnPath(m_Path, (float)(i) / (float)(m_ParticleNum))
                                     - pos + up;

            indeces[++index] = index;
            uv[index]  = new Vector2(0.0f, 0.0f);
            colors[index] = Color.white;
            mesh_pos[index] = iTween.PointOnPath(m_Path, (float)(i) / (float)(m_ParticleNum))
                                      - pos - up;

            indeces[++index] = index;
            uv[index]  = new Vector2(1.0f, 1.0f);
            colors[index] = Color.white;
            mesh_pos[index] = iTween.PointOnPath(m_Path, (float)(i) / (float)(m_ParticleNum))
                                      + pos + up;

            ++index;
        }

        // メッシュの設定
        m_Mesh.vertices  = mesh_pos;
        m_Mesh.uv        = uv;
        m_Mesh.colors    = colors;
        m_Mesh.triangles = indeces;
        m_Mesh.RecalculateBounds();
        
        // メッシュのフィルターにメッシュを設定
        m_MeshFilter.sharedMesh      = m_Mesh;
        m_MeshFilter.sharedMesh.name = "ParticleLine";
    }
    
    /// <summary>
    /// 径路の取得、設定
    /// </summary>
    public Vector3[] Path {
        get {
            return m_Path;
        }
        set {
            m_Path = value;
        }
    }

    /// <summary>
    /// パーティクルの大きさの取得、設定
    /// </summary>
    public float Size {
        get {
            return m_Size;
        }
        set {
            m_Size = value;
        }
    }

    /// <summary>
    /// パーティクルの数の取得、設定
    /// </summary>
    public int ParticleNum {
        get {
            return m_ParticleNum;
        }
        set {
            m_ParticleNum = value;
        }
    }

    /// <summary>
    /// カメラの取得、設定
    /// </summary>
    public Camera RenderCamera {
        get {
            return m_RenderCamera;
        }
        set {
            m_RenderCamera = value;
        }
    }
}
