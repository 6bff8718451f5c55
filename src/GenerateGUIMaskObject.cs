/*
 * Declares the settings for a GUI mask object: the source layer, which defaults to GUI, and a mask
 * size, which defaults to zero.
 */
using UnityEngine;

/// <summary>
/// 指定レイヤーのComponentをコピーしマスクオブジェクトを生成
/// </summary>
public class GenerateGUIMaskObject : MonoBehaviour
{	
	private GameObject m_Mask;				//生成されたマスクオブジェクト

	[SerializeField]
	private LayerMaskDef m_CopiedLayer = LayerMaskDef.GUI;		//コピーするレイヤー
	[SerializeField]
	private Vector2 m_MaskSize = Vector2.zero;					//マスクのサイズ

}
