/*
 * On Start, creates SplitCount walls as children and rotates each around the world origin's up
 * axis in equal steps; with 4, the angles are 0, 90, 180 and 270.
 */
using UnityEngine;

public class WallGenerator : MonoBehaviour {
	
	public GameObject WallPrefab;
	public int SplitCount;
	
	//=========================================================================
	// 壁生成
	//=========================================================================
	private void Start() {
		// A SplitCount of 0 or less creates no walls.
		for(int i = 0; i < SplitCount; i++) {
			GameObject wall = Instantiate(WallPrefab) as GameObject;
			wall.transform.parent = transform;
			wall.transform.RotateAround(Vector3.zero, Vector3.up, 360F / SplitCount * i);
		}
	}
}
