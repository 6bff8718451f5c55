/*
 * Stores the list of tutorial step parameters together with a separate list of integer steps.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// チュートリアル定義のリスト.
/// </summary>
public class UITutorialParamList : ScriptableObject {
	public List<UITutorialParam>	m_ParamList;	//!< パラメータリスト.
	public List<int> m_ParamStepList;
}
