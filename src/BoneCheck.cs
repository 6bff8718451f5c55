/*
 * On Awake, copies the SkinnedMeshRenderer's bone transforms into a public list and logs the
 * great-grandparent's name with the first vertex's primary bone index.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoneCheck : MonoBehaviour {
	public SkinnedMeshRenderer m_SMR; 
	public List<Transform> m_TransSMRList = new List<Transform>();

	void Awake() {
		m_SMR = gameObject.GetComponent<SkinnedMeshRenderer>();
		CheckBones();
		// Throws unless there are three ancestor levels and the mesh has at least one bone weight.
		Debug.Log(gameObject.transform.parent.parent.parent.name + ":" + m_SMR.sharedMesh.boneWeights[0].boneIndex0);
	}

	private void CheckBones() {
		foreach (Transform boneTrans in m_SMR.bones){
			m_TransSMRList.Add(boneTrans);
		}
	}
}
