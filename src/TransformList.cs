/*
 * Indexes a transform hierarchy by name on Awake so that joints can be fetched by string. The root
 * is this object when the root name is empty; otherwise it is the first descendant with that name
 * along the chain of first children. Every transform under the root, the root included, goes into
 * m_DictList.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 指定ルートから、階層全ての名称と参照を保持 modelを追加する場合は、
/// 使用方法はインスペクタからをしてください。
/// </summary>
public class TransformList: MonoBehaviour
{
	private GameObject m_Owner = null;

	[SerializeField]
	private string m_RootName;

	[SerializeField]
	private Transform m_Root = null;
	/// <summary>
	/// みんなの名前参照
	/// </summary>
	public Dictionary<string, Transform> m_DictList = new Dictionary<string, Transform>();

	private void Awake ()
	{
		m_Owner = gameObject;
		Transform TargetSearch = m_Owner.transform;

		// m_RootNameが取得できなかった場合、オブジェクトそのものがルート
		if (m_RootName == string.Empty) {
			m_Root = TargetSearch;
			m_RootName = TargetSearch.name;
			
			// その中身を全て取得
			GetChild (TargetSearch);
		}
		// ルートが設定されていた場合は、
		// 子オブジェクトが複数ありうるので、ルートネームと一致するまでループ
		else {
			// Follows only child 0 at each level, so a match on a later sibling is never found,
			// and this object's own name is not tested.
			while (TargetSearch.GetChildCount() > 0) {
				TargetSearch = TargetSearch.GetChild (0);
				if (TargetSearch.name == m_RootName) {
					m_Root = TargetSearch;
					break;
				}
			}

			if (m_Root) {
				GetChild (m_Root);
			} else {
				Debug.LogError ("[" + m_RootName + "] is not exist. please check transform name.");
			}
		}
	}

	/// <summary>
	/// 指定オブジェクトの子を全て取得します
	/// </summary>
	private void GetChild (Transform check_root)
	{
		int ChildCount = check_root.GetChildCount ();
		// Walks depth-first and adds the parent before its children; when names repeat, the first
		// transform reached keeps the entry.
		if (!m_DictList.ContainsKey (check_root.name)) m_DictList.Add (check_root.name, check_root);

		if (ChildCount > 0) {
			for (int i = 0; i < ChildCount; ++i) {
				Transform _child = check_root.GetChild(i);
				GetChild (_child );
			}
		}
	}

	/// <summary>
	/// ジョイントに対する参照を取得
	/// </summary>
	/// <returns>The joint.</returns>
	public Transform GetJoint (string name)
	{
		// Unknown names return null.
		if (m_DictList.ContainsKey (name)) {
			return m_DictList [name];
		}
		return null;
	}

	public string RootName
	{
		get { return m_RootName;}
		// Setting this after Awake does not rebuild the dictionary.
		set { m_RootName = value;}
	}
}
