/*
 * ScriptableObject describing one world-map screen: its asset bundle path and version, background
 * texture, town list, friend and player locator positions, and a hidden-root parameter.
 * UIQuestTown holds per-town data such as position, sprite, parts parameter, default earth
 * rotation and lists of unlock ids. Both types are serialized data with no behavior beyond
 * property access.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

	/// <summary>
	/// WorldのUIのパラメータ
	/// </summary>
public class UIWorldPartsParam : ScriptableObject
{
	[SerializeField]
	private UIQuestHidenRootParam	m_HidenRootParam;

	/// <summary>
	/// Stays -1 unless it is set on the asset.
	/// </summary>
	[SerializeField]
	private int 	m_Id = -1;

	[SerializeField]
	private string 	m_ParamName = "World Param";

	/// <summary>
	/// アセットバンドルへのパス名
	/// </summary>
	[SerializeField]
	private string		m_AssetBundlePath		= "warld/world_01";

	/// <summary>
	/// アセットバンドルのバージョン
	/// </summary>
	[SerializeField]
	private int			m_AssetBundleVersion	= 1;

	/// <summary>
	/// 背景テクスチャ名
	/// </summary>
	[SerializeField]
	private string 	m_BgTextureName	= "01_world_bg";

	/// <summary>
	/// 街リスト
	/// </summary>
	[SerializeField]
	private List<UIQuestTown> 			m_TownList = new List<UIQuestTown>();

	/// <summary>
	/// フレンドの配置ポジション
	/// </summary>
	[SerializeField]
	private Vector3 m_FriendLocatorPos = Vector3.zero;

	/// <summary>
	/// プレイヤー配置場所
	/// </summary>
	[SerializeField]
	private Vector3 m_PlayerRootLocatorDef = Vector3.zero;

	/// <summary>
	/// プレイヤー配置場所
	/// </summary>
	[SerializeField]
	private List<Vector3> m_PlayerRootLocatorList = new List<Vector3>();

	/// <summary>
	/// この親の子の番号
	/// </summary>
	public int	ID
	{
		get{ return this.m_Id; }
	}

	///<summary>
	///パラメータ名
	///<summary>
	public string ParamName
	{
		get{ return this.m_ParamName; }
	}

	/// <summary>
	/// アセットバンドル名
	/// </summary>
	public string AssetBundlePath
	{
		get{ return this.m_AssetBundlePath; }
	}	

	/// <summary>
	/// アセットバンドルのバージョン
	/// </summary>
	public int AssetBundleVersion
	{
		get{ return this.m_AssetBundleVersion; }
	}

	/// <summary>
	///　背景テクスチャ名
	/// </summary>
	public string BgTextureName
	{
		get{ return m_BgTextureName; }
	}

	/// <summary>
	/// 街リスト
	/// </summary>
	public List<UIQuestTown> TownList
	{
		// Returns the asset's own list, so callers that add or remove towns change the asset data
		// in place.
		get{ return this.m_TownList; }

		set{ this.m_TownList = value; }
	}

	/// <summary>
	/// フレンドの配置場所
	/// </summary>
	public Vector3 FriendLocatorPos
	{
		get{ return this.m_FriendLocatorPos; }
		set{ this.m_FriendLocatorPos = value; }
	}

	/// <summary>
	/// プレイヤー親のデフォルトロケーター
	/// </summary>
	public Vector3 PlayerRootLocatorDef
	{
		get{ return this.m_PlayerRootLocatorDef; }
		set{ this.m_PlayerRootLocatorDef = value; }
	}

	/// <summary>
	/// プレイヤー親の配置場所
	/// </summary>
	public List<Vector3> PlayerRootLocatorList
	{
		// Like TownList, this exposes the stored list itself rather than a copy.
		get{ return this.m_PlayerRootLocatorList; }
		set{ this.m_PlayerRootLocatorList = value; }
	}

	/// <summary>
	/// Read-only from code; only the serialized field sets it.
	/// </summary>
	public UIQuestHidenRootParam HidenRootParam
	{
		get{ return m_HidenRootParam; }
	}
}

/// <summary>
/// Marked Serializable so Unity stores each town inline inside the owning asset's m_TownList.
/// </summary>
[Serializable]
public class UIQuestTown
{
	public int m_Id;
	public Vector3 m_LocalPos;

	public string 	m_TextureName;
	public Vector2	m_SpriteSize;

	public UITownPartsParam m_PartsParam;

	/// <summary>
	/// Private but serialized, so it is edited in the Inspector and exposed through
	/// DefaultEarthRotate.
	/// </summary>
	[SerializeField]
	private Vector3		 	m_DefaultEarthRotate = Vector3.zero;

	public Vector3 DefaultEarthRotate
	{
		get{ return m_DefaultEarthRotate; }
		set{ this.m_DefaultEarthRotate = value; }
	}

	public Vector3 m_FriendPos;

	public List<int> m_UnlockPlayerLocatorList	= new List<int>();

	public List<int> m_UnlockHidenRootList		= new List<int>();
}
