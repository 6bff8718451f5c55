/*
 * Draws a sling band as two line renderers with two points each, joining a stored start point to a
 * pull point. Awake hides them, Init stores the start raised one unit and shows them,
 * UpdateLineEffect repositions both on each call, and Final hides them again. Init must run before
 * UpdateLineEffect, and the array needs at least two entries, index 0 for the top line and 1 for
 * the bottom.
 */
using UnityEngine;

/// <summary>
/// スリングエフェクト
/// </summary>
public class EffectSlingPull : MonoBehaviour
{
    private const float SLING_WIDTH = 0.5f;
    private const int MAX_LINE_VERTEX_NUM = 2; // 線の最大頂点数

    private Vector3 m_SlingStartPos;             // スリングの始点

    [SerializeField]
    private LineRenderer[] m_LineRenderer = null; // 線

    /// <summary>
    /// 初期設定
    /// </summary>
    private void Awake()
    {
        foreach (LineRenderer line in m_LineRenderer) {
            // 線の頂点数の設定
            line.SetVertexCount(MAX_LINE_VERTEX_NUM);

            // 線の太さの設定
            line.SetWidth(1.0f, 1.0f);
            
            // エフェクトの無効
            line.enabled = false;
        }
    }
    
    /// <summary>
    /// エフェクトの初期設定
    /// </summary>
    /// <param name="start_pos">始点</param>
    public void Init(Vector3 start_pos) {
        m_SlingStartPos = start_pos + new Vector3(0.0f, 1.0f, 0.0f);
     
        foreach (LineRenderer line in m_LineRenderer) {
            // エフェクトの有効
            line.enabled = true;
        }
    }
    
    /// <summary>
    /// スリングの更新
    /// </summary>
    /// <param name="forward">前向き</param>
    /// <param name="current_pos">スリングの現在位置</param>
    public void UpdateLineEffect(Vector3 forward, Vector3 current_pos) {
        // Cross of forward with up; for forward (0,0,1) this gives (-1,0,0), so the two fixed ends
        // sit 0.5 on either side of the start point.
        Vector3 right = Vector3.Cross(forward, Vector3.up);
        
        // 上部の線の更新
        Vector3[] top_pos = new Vector3[] { 
            m_SlingStartPos + (right * SLING_WIDTH), 
            (current_pos - (forward * 0.8f)) + new Vector3(0.0f, 1.0f, 0.0f)
        };
        // Trace: start (0,1,0), forward (0,0,1) and current (0,0,-2) give a top line from
        // (-0.5,1,0) to (0,1,-2.8) and a bottom line from (0,1,-2.8) to (0.5,1,0).
        for (int v = 0; v < MAX_LINE_VERTEX_NUM; ++v) {
            m_LineRenderer[0].SetPosition(v, top_pos[v]);
        }
                
        // 下部の線の更新
        Vector3[] bottom_pos = new Vector3[] { 
            (current_pos - (forward * 0.8f)) + new Vector3(0.0f, 1.0f, 0.0f), 
            m_SlingStartPos - (right * SLING_WIDTH) 
        };
        for (int v = 0; v < MAX_LINE_VERTEX_NUM; ++v) {
            m_LineRenderer[1].SetPosition(v, bottom_pos[v]);
        }
    }
    
    /// <summary>
    /// エフェクトの終了
    /// </summary>
    public void Final() {
        foreach (LineRenderer line in m_LineRenderer) {
            // エフェクトの無効
            line.enabled = false;   
        }
    }
}
