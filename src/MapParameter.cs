/*
 * Stage data set in the inspector: a size vector defaulting to 20 by 20 on x and z with zero
 * height, plus two lists of iTween paths used for the camera.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapParameter : MonoBehaviour {
	/// <summary>
	/// ステージの大きさ
	/// </summary>
	[SerializeField]
	public Vector3 mapSize = new Vector3(20f, 0f, 20f);
	/// <summary>
	/// ステージ開始時にカメラを移動させるためのパスを登録します。
	/// </summary>
	[SerializeField]
	public List<iTweenPath> cameraMovePaths = new List<iTweenPath>();
	/// <summary>
	/// ステージ開始時にカメラを移動するオーナーオブジェクトを登録
	/// </summary>
	[SerializeField]
	public List<iTweenPath> cameraLookPaths = new List<iTweenPath>();
}
