/*
 * Draws a polyline as a mesh rebuilt every frame: each pair of neighbouring points becomes a quad
 * of two triangles, widened along the camera's right axis and colored per vertex from the point at
 * that end. The mesh is cleared and refilled on each Update, and the properties only swap the
 * fields used by the next rebuild.
 */
using UnityEngine;

/// <summary>
/// 線の表示
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class PolyLine : MonoBehaviour {
    [SerializeField]
    private Point[] m_Path; // 線の始点および線の終点の座標
    
    [SerializeField]
    private Camera m_RenderCamera; // カメラ

    private Mesh m_Mesh;           // メッシュ
    private MeshFilter m_MeshFilter; // メッシュフィルター

    [SerializeField]
    private float m_Width = 1.0f; // 線の太さ
    
    /// <summary>
    /// 座標
    /// </summary>
    [System.Serializable]
    public class Point {
        /// <summary>
        /// Each point's color goes to the vertices at its end, so a shader using vertex colors
        /// blends them along the segment.
        /// </summary>
        public Vector3 m_Position;              // 座標
        public Color m_Color = Color.white;     // 線の色

        public Point(Vector3 pos, Color color) {
            m_Position = pos;
            m_Color = color;
        }
    }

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
        // Needs at least two points; otherwise the mesh from the last rebuild remains.
        if (m_Path.Length < 2) {
            return;
        }

        // メッシュの取得および設定
        m_Mesh.Clear();
        Vector3 pos = m_RenderCamera.transform.right;
        // The offset is along the camera's right axis whatever the segment's direction, and is
        // applied both ways, so the full width is twice m_Width.
        Vector3 right = pos * m_Width;
        // Example: three points give two segments and 12 vertices.
        int count = (m_Path.Length - 1) * 6;
        Vector3[] mesh_pos = new Vector3[count];
        Vector2[] uv = new Vector2[mesh_pos.Length];
        Color[] colors = new Color[count];
        int[] indeces = new int[count];

        int index = 0;
        for (int i = 0; i < m_Path.Length - 1; i++) {
            // As in ParticleLine, the ++index inside the left subscript runs first, so each index
            // equals its slot.
            indeces[index] = index;
            uv[index] = new Vector2(1.0f, 1.0f);
            colors[index] = m_Path[i + 1].m_Color;
            // First triangle: end +right, start -right, start +right; second: end -right, start
            // -right, end +right.
            mesh_pos[index] = m_Path[i + 1].m_Position + right;

            indeces[++index] = index;
            uv[index] = new Vector2(0.0f, 0.0f);
            colors[index] = m_Path[i].m_Color;
            mesh_pos[index] = m_Path[i].m_Position - right;

            indeces[++index] = index;
            uv[index] = new Vector2(1.0f, 0.0f);
            colors[index] = m_Path[i].m_Color;
            mesh_pos[index] = m_Path[i].m_Position + right;

            indeces[++index] = index;
            uv[index] = new Vector2(0.0f, 1.0f);
            colors[index] = m_Path[i + 1].m_Color;
            mesh_pos[index] = m_Path[i + 1].m_Position - right;

            indeces[++index] = index;
            uv[index] = new Vector2(0.0f, 0.0f);
            colors[index] = m_Path[i].m_Color;
            mesh_pos[index] = m_Path[i].m_Position - right;

            indeces[++index] = index;
            uv[index] = new Vector2(1.0f, 1.0f);
            colors[index] = m_Path[i + 1].m_Color;
            mesh_pos[index] = m_Path[i + 1].m_Position + right;

            ++index;
        }
        
        // メッシュの設定
        m_Mesh.vertices  = mesh_pos;
        m_Mesh.uv        = uv;
        m_Mesh.colors    = colors;
        m_Mesh.triangles = indeces;
        m_Mesh.RecalculateBounds();

        // メッシュフィルターにメッシュを設定
        m_MeshFilter.sharedMesh = m_Mesh;
        // The name is set through the shared mesh, which is m_Mesh itself.
        m_MeshFilter.sharedMesh.name = "PolyLine";
    }
    
    /// <summary>
    /// 径路の取得、設定
    /// </summary>
    public Point[] Path {
        get {
            return m_Path;
        }
        set {
            m_Path = value;
        }
    }

    /// <summary>
    /// 線の太さの取得、設定
    /// </summary>
    public float Width {
        get {
            return m_Width;
        }
        set {
            m_Width = value;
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
