using UnityEngine;

/// <summary>
/// //敵を倒した時に落とすアイテムの座標を調整する
/// </summary>
public class DebugDropItem : MonoBehaviour {

}
