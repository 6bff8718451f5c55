/*
 * Moves a GUI camera and its clip camera by the same base depth, and attaches GUI controllers
 * under this object so that they draw with those two cameras.
 */
using UnityEngine;

/// <summary>
/// GUIのスペース、余白とか空く場所みたいな。自身と前後のUISpaceとの間を確定させる。depthは依存する。
/// </summary>
public class UISpace : MonoBehaviour
{
	[SerializeField]
	private Camera			m_GUICamera ;
	[SerializeField]
	private Camera			m_GUIClipCamera;
	private int				m_BaseDepth;

	/// <summary>
	/// basedepthを元に、このスペースのdepthを定義
	/// </summary>
	public void SetBaseDepth( int baseDepth )
	{
		if(baseDepth == m_BaseDepth){
			return;
		}
		// Depth moves by the difference from the last base, so the gap between the two cameras is
		// kept: going from base 0 to 10 adds 10 to each, and then going to 5 subtracts 5.
		m_GUICamera.depth		+= baseDepth-m_BaseDepth;
		m_GUIClipCamera.depth	+= baseDepth-m_BaseDepth;
		m_BaseDepth		=	baseDepth;
	}

	/// <summary>
	/// Add a GUIController as child to this GUISpace.
	/// </summary>
	public bool AddController( EX2D_GUIController controller )
	{
		if( null == controller ) {
			Debug.LogError("Invalid arg. controller is null.");
			return	false;
		}

		if( null == m_GUICamera || null == m_GUIClipCamera ) {
			Debug.LogError("Invalid UISpace instance. contain invalid parameter.");
			return	false;
		}

		//結び付け
		controller.transform.parent	=	this.gameObject.transform;

		//GUICamera設定
		controller.GUICamera		=	m_GUICamera;
		controller.GUIClipCamera	=	m_GUIClipCamera;

		return	true;
	}

}
