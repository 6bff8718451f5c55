/*
 * Its Awake, Start and Update hooks have empty bodies and do nothing.
 */
using UnityEngine;


/// <summary>
/// ビルボードコントローラ
/// </summary>
public class BillboardController : MonoBehaviour {

	void Awake () {
	}
	
	void Start () {
	}
	
	void Update () {
	}
}
