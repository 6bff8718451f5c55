/*
 * Runs in edit mode too, yet its constructor, Awake and Update do nothing.
 */
using UnityEngine;

// ステージエディタでテストするときの情報を格納する
[ExecuteInEditMode]
public class StageEditorSystems : MonoBehaviour {
	public StageEditorSystems(){}


	void Awake(){}
	void Update(){}
}
