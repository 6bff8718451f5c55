/*
 * Leaves a fading afterimage of a skinned mesh. Setup gives the renderer the player's mesh and
 * bones, UpdateBone detaches this object and snapshots the pose into copied bone transforms, and
 * StartRender waits, fades the material's _Alpha value to zero, hides the renderer and reattaches
 * to the parent found in Awake.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// メッシュをエフェクト化
/// ボーンの位置を取得してメッシュをかぶせて
/// フェードアウトさせるエフェクト
/// </summary>
[RequireComponent (typeof(SkinnedMeshRenderer))]
public class ObjectBlurEffect : MonoBehaviour
{
    [SerializeField]
    private Vector3 m_Offset;

    [SerializeField]
    private bool m_UseLocal;
    
    private Transform m_PlayerTrans;
    private Transform m_CacheTransform;
    private Transform[] m_Bones;
    private GameObject[] m_BoneParent;
    private SkinnedMeshRenderer m_MeshRenderer;

    /// <summary>
    ///  初期化処理
    /// </summary>
    private void Awake()
    {
        m_MeshRenderer = GetComponent<SkinnedMeshRenderer>();
        m_MeshRenderer.enabled = false;
        m_CacheTransform = transform;
        // The parent at Awake time is remembered so the coroutine can reattach to it after the
        // fade.
        m_PlayerTrans = m_CacheTransform.parent;
    }
    
    /// <summary>
    /// メッシュとボーンの取得関数
    /// </summary>
    /// <param name="mesh">プレイヤオブジェクトのスキンメッシュ</param>
    /// <param name="bones">プレイヤオブジェクトのボーン</param>
    public void Setup(Mesh mesh, Transform[] bones)
    {
        // BlurEffectでエフェクトを再生できるように設定
        m_MeshRenderer.sharedMesh = mesh;
        m_MeshRenderer.bones = bones;
    }

    /// <summary>
    /// ボーンコピーしてエフェクトの更新
    /// </summary>
    /// <param name="bones">プレイヤオブジェクトのボーン</param>
    public void UpdateBone(Transform[] bones)
    {
        // エフェクトの親を外す
        m_CacheTransform.parent = null;

        // すでに作っている場合は新規で作らない
        if (m_Bones == null)
        {
            // The arrays are sized on the first call only, so later calls must pass no more bones
            // than the first; existing copy objects are reused.
            m_Bones = new Transform[bones.Length];
        }
 
        if (m_BoneParent == null)
        {
            m_BoneParent = new GameObject[bones.Length];
        }
        
        for (int i = 0; i < bones.Length; i++)
        {
            // すでにあったら無視
            if (m_BoneParent[i] == null)
            {
                m_BoneParent[i] = new GameObject();
            }

            // すでにあったら無視
            if (m_Bones[i] == null)
            {
                m_Bones[i] = m_BoneParent[i].transform;
                m_Bones[i].parent = m_CacheTransform;
            }

            // 座標更新
            if (m_UseLocal)
            {
                // With m_UseLocal the offset is turned by this object's rotation, e.g. offset
                // (0,0,1) under a 90° yaw becomes (1,0,0); otherwise it is added in world axes.
                m_Bones[i].position = bones[i].position + (m_CacheTransform.rotation * m_Offset);
            }
            else
            {
                m_Bones[i].position = bones[i].position + m_Offset;
            }

            m_Bones[i].rotation = bones[i].rotation; 
            m_Bones[i].localScale = bones[i].localScale;
        }
        
        // Pointing the renderer at the copies instead of the live bones freezes the pose until the
        // next call.
        m_MeshRenderer.bones = m_Bones;
    }
    
    /// <summary>
    /// エフェクトの開始
    /// </summary>
    /// <param name="start_alpha">開始のアルファ値</param>
    /// <param name="display_time">表示時間</param>
    /// <param name="delay">遅らせる時間</param>
    public void StartRender(float start_alpha = 0.6f, float display_time = 0.2f, float delay = 0.1f)
    {
        StartCoroutine(RenderBlur(start_alpha, display_time, delay));
    }

    /// <summary>
    /// エフェクト再生状態の取得
    /// trueでIsPlaying
    /// </summary>
    /// <returns>エフェクトの再生状態</returns>
    public bool IsRender()
    {
        // False during the initial delay as well as after the fade; true only while fading.
        return m_MeshRenderer.enabled;
    }
    
    /// <summary>
    /// ブラーエフェクトのコルーチン処理
    /// </summary>
    /// <returns>コルーチン処理</returns>
    /// <param name="start_alpha">開始のアルファ値</param>
    /// <param name="display_time">表示時間</param>
    /// <param name="delay">遅らせる時間</param>
    private IEnumerator RenderBlur(float start_alpha, float display_time, float delay)
    {
        // 指定時間待つ
        yield return new WaitForSeconds(delay);

        float alpha = start_alpha;
        float timer = 0;
        m_MeshRenderer.enabled = true;

        // フェードアウトさせる
        bool done = true;
        while (done)
        {
            timer += Time.deltaTime;

            // Example with the defaults: display_time 0.2, after 0.1 seconds t is 0.5 and alpha
            // 0.3; t is clamped at 1, so the last frame writes exactly 0.
            float t = timer / display_time;
            if (t >= 1.0f)
            {
                t = 1.0f;
                done = false;
            }

            // アルファ値の更新
            alpha = Mathf.Lerp(start_alpha, 0.0f, t);
            // Reading material gives this renderer its own material instance, so the fade does not
            // change other renderers that share the material.
            m_MeshRenderer.material.SetFloat("_Alpha", alpha);

            // 毎frame更新
            yield return null;
        }

        // レンダラーを無効
        m_MeshRenderer.enabled = false;
        // 親を戻しておく
        m_CacheTransform.parent = m_PlayerTrans;
    }
}
