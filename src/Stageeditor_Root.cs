/*
 * Holds lists of character, gimmick and player models for a stage editor root. On its first Update
 * it empties the character and player lists and destroys its own game object.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModelHolder{
	public GameObject m_Object;   
	public CHARA_TYPE m_CharaType;
	public GIMMICK_TYPE m_GimmickType;
}

public class Stageeditor_Root : MonoBehaviour
{
	public bool isRun = false;

	void Start(){
		isRun = true;
	}
	
	public List<ModelHolder> m_Character = new List<ModelHolder>();
	public List<ModelHolder> m_Gimmick = new List<ModelHolder>();
	public List<GameObject> m_Player = new List<GameObject>();
	
	public GameObject m_Wall;
	
	public void Update(){
		
		for(int i = 0;i < m_Character.Count;i++){
			// Each slot is nulled before Clear; m_Gimmick is left untouched.
			m_Character[i] = null;
		}
		m_Character.Clear();

		for(int i = 0; i < m_Player.Count;i++){
			m_Player[i] = null;
		}
		m_Player.Clear();
		
		// isRun becomes true only in Start; without it, DestroyImmediate removes the object at
		// once.
		if(isRun){
			Destroy(gameObject);
		}else{
			DestroyImmediate(gameObject);
		}

	}

	private PhaseParameter m_PhaseParameter;

	public PhaseParameter PhaseParameter {
		get {
			return this.m_PhaseParameter;
		}
		set {
			m_PhaseParameter = value;
		}
	}
}
