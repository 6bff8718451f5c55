using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ルート配置定義.
/// </summary>
public class UIQuestHidenRootParam : ScriptableObject{

	/// <summary>
	/// ルート定義.
	/// </summary>
	[System.Serializable]
	public class HidenRoot
	{
		///	ルート名称.
		[SerializeField]
		private string				m_RootName					=	string.Empty;
		///	プレハブファイル名.
		[SerializeField]
		private string				m_PrefabName				=	string.Empty;
		///	プレハブ配置座標.
		[SerializeField]
		private Vector3				m_RootBasePos				=	Vector3.zero;
		///	プレハブ配置角度.
		[SerializeField]
		private Vector3				m_RootBaseRotate			=	Vector3.zero;
		///	ピースの配置座標.
		[SerializeField]
		private List< Vector3 >		m_RootPoslist				=	new List< Vector3 >();
		///	プレイヤーアンロックのインデックス番号.
		[SerializeField]
		private List< int >			m_UnlockPlayerLocatorList	=	new List< int >();
		///	ピースのX軸回転.
		[SerializeField]
		private float				m_PieceLocalRotateX			=	0.0f;

		/// <summary>
		/// Root Name.
		/// </summary>
		public string RootName
		{
			set { m_RootName		=	value;		}
			get { return m_RootName;				}
		}

		/// <summary>
		/// Prefab Name.
		/// </summary>
		public string PrefabName
		{
			get { return m_PrefabName;				}
		}

		/// <summary>
		/// Root Base Pos.
		/// </summary>
		public Vector3 RootBasePos
		{
			set { m_RootBasePos		=	value;		}
			get { return m_RootBasePos;				}
		}

		/// <summary>
		/// Root Base Rotate.
		/// </summary>
		public Vector3 RootBaseRotate
		{
			get { return m_RootBaseRotate;			}
		}

		/// <summary>
		/// Piece Local Rotate.
		/// </summary>
		public float  PieceLocalRotateX
		{
			get { return m_PieceLocalRotateX;		}
		}

		/// <summary>
		/// root Position List.
		/// </summary>
		public List< Vector3 > RootPosList
		{
			get { return m_RootPoslist;				}
		}

		/// <summary>
		/// Unlock PlayerLocator List.
		/// </summary>
		public List< int > UnlockPlayerLocatorList
		{
			get { return m_UnlockPlayerLocatorList;	}
		}
	};
	
	/// ルート定義リスト.
	[SerializeField]
	private List< HidenRoot >	m_HidenRootList	=	new List< HidenRoot >();

	/// <summary>
	/// Hiden Root List.
	/// </summary>
	public List< HidenRoot > HidenRootList
	{
		get { return m_HidenRootList;	}
	}
}
