/*
 * Shows a row of rarity icons for an equipment's evolution steps on a background strip sized to
 * the row. A pool of five icon copies is built once from a template, in Awake or in the first
 * SetRarityTable call, and laid out left to right m_IconInterbal apart. SetRarityTable hides the
 * whole pool, then shows and sets one icon per table entry, and resizes the background and mask
 * borders to match.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipmentDetailEvolveTable : MonoBehaviour {


	[SerializeField] exSpriteBorder 	m_BgBorder;
	[SerializeField] exSpriteBorder 	m_BgMaskBorder;
	[SerializeField] Transform 			m_IconLocator;

	[SerializeField] UIRarityIconToggle m_IconBaseLocator;

	[SerializeField] float m_IconInterbal = 24f;

	List<UIRarityIconToggle> m_IconList = new List<UIRarityIconToggle>();

	RARITY_TYPE[] m_RarityTable = null;

	// Use this for initialization
	void Awake () {
		Init();
	}

	void Init () {

		Debug.Log("<color=red>m_IconList</color> " + m_IconList);
		// The pool is built only while the list is empty, so repeated Init calls from
		// SetRarityTable reuse the same icons. The template is switched on while it is copied so
		// the clones start active, and is hidden again afterwards.
		if(m_IconList == null || m_IconList.Count <= 0){

			Debug.Log("<color=red>m_IconList.Count</color> " + m_IconList.Count);
			m_IconList = new List<UIRarityIconToggle>();
			if(m_IconBaseLocator != null){
				Debug.Log("<color=red>m_IconBaseLocator</color> " + m_IconBaseLocator);
				m_IconBaseLocator.gameObject.SetActive(true);
				for (int i = 0; i < 5; ++i) {
					GameObject go = Object.Instantiate(m_IconBaseLocator.gameObject) as GameObject;
					go.transform.parent = m_IconLocator;
					// The icon's slot index is the list count before Add, so with the default
					// spacing of 24 the icons sit at x = 0, 24, 48, 72 and 96.
					go.transform.localPosition = ((Vector3.right * m_IconList.Count)) * m_IconInterbal;
					m_IconList.Add(go.GetComponent<UIRarityIconToggle>());
				}
				m_IconBaseLocator.gameObject.SetActive(false);
			}

		}


		
	}
	public void SetRarityTable(RARITY_TYPE[] table,int self){
		Init();
		Debug.Log("<color=red>SetRarityTable</color> "+table);
		m_RarityTable = null;
		m_RarityTable = table;

		m_IconList.ForEach(p=>{p.gameObject.SetActive(false);});

		if(m_RarityTable == null){
			return;
		}
		// Each entry maps onto the pooled icon with the same index. Icons past the table length
		// stay hidden from the ForEach above.
		for (int i = 0; i < table.Length; ++i) {

			m_IconList[i].gameObject.SetActive(true);
			m_IconList[i].SetRarity(table[i]);

			m_IconList[i].SetEnable(true);

		}

		// The strip grows by one icon spacing per extra entry. Three entries at spacing 24 give a
		// background width of 230 + 48 = 278 and a mask width of 210 + 48 = 258.
		m_BgBorder.width = 230f + (table.Length-1) * m_IconInterbal;
		m_BgBorder.Commit();

		m_BgMaskBorder.width = 210f + (table.Length-1) * m_IconInterbal;
		m_BgMaskBorder.Commit();

	}



}
