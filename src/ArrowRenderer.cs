using UnityEngine;

public class ArrowRenderer : MonoBehaviour {
	[SerializeField]
	public static float MAX_LENGTH = 1000f;
	[SerializeField] private GameObject slingArrow;
	private float m_Height;
	public exSpriteBorder m_Border;
	
	// Use this for initialization
	public void Start () {
	
	}

	public float Power {
		// Power reads back as height/MAX_LENGTH and the setter writes value*MAX_LENGTH, so setting 1
		// reads back as 1.
		get { return this.m_Height / MAX_LENGTH; }

		set { 
			this.m_Height = value * MAX_LENGTH;
			this.m_Border.height = this.m_Height;
			this.m_Border.Commit ();
		}
	}

	public float Length {
		get { return this.m_Height; }

		// Length is clamped to MAX_LENGTH but, unlike Power, does not update the border sprite.
		set { if(value > MAX_LENGTH) { value = MAX_LENGTH; }
			this.m_Height = value;
		}
	}

    public bool Visible {
        get { return this.renderer.enabled; }
        set { this.renderer.enabled = value; }
    }
}
