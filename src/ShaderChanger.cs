/*
 * Swaps this renderer's material shader for the assigned one on Awake or Change.
 */
using UnityEngine;

public class ShaderChanger : MonoBehaviour
{
	[SerializeField] private Shader shader; 

	private void Awake()
	{
		Change();
	}

	public void Change()
	{
		renderer.material.shader = shader;
	}
}
