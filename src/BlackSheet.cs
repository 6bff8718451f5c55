/*
 * Singleton whose Initialize, SetPosition and both Show overloads have empty bodies, so calls to
 * them do nothing.
 */
using UnityEngine;


public class BlackSheet : Singleton<BlackSheet>
{
	protected override void Initialize()
	{

	}

	public void SetPosition(Vector3 pos){
	}

	public void Show(EX2D_GUIController guiPanel) {
	}

	public void Show(EX2D_GUIController guiPanel, Vector3 offset) {
	}
}
