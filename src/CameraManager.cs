using UnityEngine;

/// <summary>
/// プレイヤーのカメラの制御を行うクラス
/// </summary>

public class CameraManager : Singleton<CameraManager>
{	
	/// <summary>
	/// Left empty; the singleton base calls it.
	/// </summary>
	protected override void Initialize()
	{		
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
