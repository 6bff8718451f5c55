using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// パラメータ定義.
/// </summary>
public class UITownPartsParam : ScriptableObject {

	/// <summary>
	/// The values are bit flags. SCALE_UPnJUMP, 6, is SCALE_UP, 2, combined with JUMP, 4.
	/// </summary>
	public enum APPEAR_TYPE
	{
		FLAT = 1,
		SCALE_UP = 2,
		JUMP = 4,
		SCALE_UPnJUMP = 6,
	};

	/// <summary>
	/// A public field with no default and no reads here; it is saved with the asset.
	/// </summary>
	public int DATA_VERSION;

	/// <summary>
	/// インスペクタ上の項目名.
	/// </summary>
	[SerializeField]
	private string				m_ParamName				=	"Map Param";
	/// <summary>
	/// 適用する街Prefab名.
	/// </summary>
	[SerializeField]
	private string				m_TargetPrefabName		=	"Town_01_01";
	/// <summary>
	/// ダウンロード先
	/// </summary>
	[SerializeField]
	private string				m_TargetBundlePath	=	string.Empty;
	/// <summary>
	/// バージョン
	/// </summary>
	[SerializeField]
	private int					m_TargetBundleVer	=	1;
	/// <summary>
	/// Prefabの配置基準座標.
	/// </summary>
	[SerializeField]
	private Vector3				m_BaseLocalPos			=	Vector3.zero;
	/// <summary>
	/// 基準スケール.
	/// </summary>
	[SerializeField]
	private Vector2				m_BaseLocalScale		=	Vector2.zero;
	/// <summary>
	/// スクロール域.
	/// </summary>
	[SerializeField]
	private Vector2				m_ScrollLength			=	new Vector2(800.0f,900.0f);
	/// <summary>
	/// Prefab内に実装されている職員・施設.
	/// </summary>
	[SerializeField]
	private List<PickObj>		m_ObjList               =	new List<PickObj>();
	/// <summary>
	/// デフォルトの地球回転.
	/// </summary>
	[SerializeField]
	private Vector3				m_DefaultEarthRotate	=	Vector3.zero;
	/// <summary>
	/// 吹き出し.
	/// </summary>
	[SerializeField]
	private List<BalloonPos>	m_BalloonPosList		=	new List<BalloonPos>();

	/// <summary>
	/// Param名.
	/// </summary>
	public string ParamName
	{
		get { return m_ParamName;			}
	}

	/// <summary>
	/// Target Prefab名.
	/// </summary>
	public string TargetPrefabName
	{
		set { m_TargetPrefabName = value;	}
		get { return m_TargetPrefabName;	}
	}

	/// <summary>
	/// TargetBundlePath
	/// </summary>
	public string TargetBundlePath
	{
		set { m_TargetBundlePath = value;	}
		get { return m_TargetBundlePath;	}
	}
	
	/// <summary>
	/// TargetBundleVersion
	/// </summary>
	public int TargetBundleVersion
	{
		set { m_TargetBundleVer = value;	}
		get { return m_TargetBundleVer;		}
	}
	
	/// <summary>
	/// Prefabの配置基準座標.
	/// </summary>
	public Vector3 BaseLocalPos
	{
		get { return m_BaseLocalPos;		}
	}

	/// <summary>
	/// 基準スケール.
	/// </summary>
	public Vector2 BaseLocalScale
	{
		get { return m_BaseLocalScale;		}
	}

	/// <summary>
	/// スクロール域.
	/// </summary>
	public Vector2 ScrollLength
	{
		set { m_ScrollLength	=	value;	}
		get { return m_ScrollLength;		}
	}

	/// <summary>
	/// Prefab内に実装されている職員・施設.
	/// </summary>
	public List<PickObj> ObjList
	{
		set { this.m_ObjList     =	value;	}
		get { return this.m_ObjList;		}
	}

	/// <summary>
	/// A setter with no getter; the stored rotation is only serialized.
	/// </summary>
	public Vector3 DefaultEarthRotate
	{
		set { m_DefaultEarthRotate	=	value;	}
	}

	public List<BalloonPos> BalloonPosList
	{
		set { this.m_BalloonPosList	=	value;	}
		get { return this.m_BalloonPosList;		}
	}

	/// <summary>
	/// オブジェクト定義.
	/// </summary>
	[System.Serializable]
	public class PickObj
	{
		/// <summary>
		/// 開始までのディレイ.
		/// </summary>
		[SerializeField]
		private float		m_DelaySec     = 0.0f;
		/// <summary>
		/// Prefab内に実装されているゲームオブジェクトの名前。検索先のIDのようなもの.
		/// </summary>
		[SerializeField]
		private string		m_ObjName       =	string.Empty;
		/// <summary>
		/// 汎用ポジション座標.
		/// </summary>
		[SerializeField]
		private Vector3		m_Pos			=	Vector3.zero;
		/// <summary>
		/// 時間.
		/// </summary>
		[SerializeField]
		private float		m_Time			=	0.5f;
		/// <summary>
		/// イージングタイプ.
		/// </summary>
		[SerializeField]
		private iTween.EaseType m_EaseType	=	iTween.EaseType.linear;
		/// <summary>
		/// 出現形式.
		/// </summary>
		[SerializeField]
		private APPEAR_TYPE	m_AppearType	=	APPEAR_TYPE.SCALE_UP;
	
		/// <summary>
		/// テクスチャ名.
		/// </summary>
		[SerializeField]
		private string		m_TextureName	=	string.Empty;

		/// <summary>
		/// オブジェクト名.
		/// </summary>
		public string Name
		{
			set { m_ObjName         =	value;	}
			get { return m_ObjName;				}
		}

		/// <summary>
		/// ポジション座標.
		/// </summary>
		public Vector3 Pos
		{
			set { m_Pos			=	value;	}
			get { return m_Pos;				}
		}

		/// <summary>
		/// 時間.
		/// </summary>
		public float Time
		{
			set { m_Time		=	value;	}
			get { return m_Time;			}
		}

		/// <summary>
		/// タイプ.
		/// </summary>
		public iTween.EaseType EaseType
		{
			set { m_EaseType	=	value;	}
			get { return m_EaseType;		}
		}

		/// <summary>
		/// 開始までのディレイ.
		/// </summary>
		public float DelaySec
		{
			set { m_DelaySec     =	value;	}
			get { return m_DelaySec;			}
		}

		/// <summary>
		/// 出現形式.
		/// </summary>
		public APPEAR_TYPE AppearType
		{
			set { m_AppearType = value; }
			get { return m_AppearType; }
		}

		/// <summary>
		/// テクスチャ名.
		/// </summary>
		public string TextureName
		{
			set { m_TextureName = value; }
			get { return m_TextureName; }
		}
	}

	[System.Serializable]
	public class BalloonPos
	{
		public	string		m_name;
		public	Vector3		m_localpos;

		public BalloonPos()
		{
			m_name		=	string.Empty;
			m_localpos	=	Vector3.zero;
		}

		/// <summary>
		/// The parameterless constructor is kept for serialization, while this one is for creating
		/// entries in code.
		/// </summary>
		public BalloonPos( string name, Vector3 pos)
		{
			m_name		=	name;
			m_localpos	=	pos;
		}
	}
}
