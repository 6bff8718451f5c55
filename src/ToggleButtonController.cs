using UnityEngine;

public class ToggleButtonController : MonoBehaviour 
{
	/// <summary>
	/// 非表示にした時の処理
	/// </summary>
	public void onCloseCompleted()
	{
	}
}
