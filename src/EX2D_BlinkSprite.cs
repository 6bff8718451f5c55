/*
 * Makes a sprite blink by switching its renderer's material to a blink shader and feeding it
 * colors, intensity bounds and a duration set in the inspector. Awake falls back to this object
 * when no target is assigned. Play is private, so Start runs it only when playAutomatically is
 * set.
 */
using UnityEngine;




public class EX2D_BlinkSprite : MonoBehaviour

{

    [SerializeField]

    private GameObject spriteObject;

    [SerializeField]

    private Color glowColor = Color.white;

    [SerializeField]

    private Color tintColor = Color.white;

	[SerializeField]

    private float upperIntensity = 1.0f;

	[SerializeField]

    private float lowerIntensity = 0.0f;

	[SerializeField]

    private float duration = 1.0f;

	[SerializeField]

    private bool playAutomatically = false;



	private void Awake()

	{

	    if(spriteObject == null)

	    {

	        spriteObject = this.gameObject;

	    }

	}



	public void Start ()

	{

        if(playAutomatically)

        {

            Play();    

        }

    }



	/// <summary>

	/// Plays an animation using Settings that are defined on the inspector.

	/// </summary>

	private void Play()

	{

        // Reading renderer.material gives this renderer its own material instance, so the shader
        // swap does not change other sprites that share the original material.
        spriteObject.renderer.material.shader = Shader.Find("ex2D/Alpha Blended Blink");

        spriteObject.renderer.material.SetColor("_GlowColor", glowColor);

        spriteObject.renderer.material.SetColor("_TintColor", tintColor);

        spriteObject.renderer.material.SetFloat("_UpperIntensity", upperIntensity);

        spriteObject.renderer.material.SetFloat("_LowerIntensity", lowerIntensity);

        spriteObject.renderer.material.SetFloat("_Duration", duration);

	}

}
