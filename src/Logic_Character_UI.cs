/*
 * Builds and drives a character's battle UI. Init runs once: it sets up the HP ring at full, a
 * stopped LibraArrow, a BuffUI under the scene's BuffUIRoot that tracks the owner and a ComboUI
 * for players only. It also hooks buff icon changes to buff effects and adds an EffectUIHelper.
 * The _hasInitialized flag blocks repeat setup and keeps Update idle until then. A looping hand
 * animation demonstrates the sling pull, and enable or disable of this component shows or hides
 * the BuffUI.
 */
using UnityEngine;

public class Logic_Character_UI : Logic_Character_Base
{
	private GameObject handSprite;
	private HPRing m_HpRing;
	private LibraArrow m_LibraArrow;
	private ArrowRenderer m_ArrowRenderer;
	private Circle m_Circle;
	private bool _hasInitialized;

	public BuffUI BuffUI { get; private set; } 
	public ComboUI ComboUI { get; private set; }

	public EffectUIHelper EffectUIHelper { get; private set; }

	public HPRing HpRing { get { return m_HpRing; } }
	public LibraArrow LibraArrow { get { return m_LibraArrow; } }
	public ArrowRenderer ArrowRenderer { get { return m_ArrowRenderer; } }
	public Circle Circle { get { return m_Circle; } }

	public override void Init( CharacterParameter chara )
	{
		if( _hasInitialized )
		{
			return;
		}

		// UI
		m_Circle = Owner.CacheTrans.GetComponentInChildren<Circle>();
		m_HpRing = HPRing.Create( Owner.CacheTrans, Vector3.zero, 0f, Owner.HPColor );
		// The arrow the character's info points it out by, over its HP ring, hidden until shown.
		m_LibraArrow = Instantiate( Resources.Load( "Prefabs/Battle/UI/LibraArrow", typeof( LibraArrow ) ) ) as LibraArrow;
		m_LibraArrow.Initialize( Owner );
		m_LibraArrow.Stop();

		BuffUI = Instantiate( Resources.Load( "Prefabs/Battle/UI/BuffUI", typeof( BuffUI ) ) ) as BuffUI;
		BuffUI.transform.parent = GameObject.Find( "BuffUIRoot" ).transform;
		BuffUI.Target = Owner.CacheTrans;

		if( Owner is Player )
		{
			ComboUI = Instantiate( Resources.Load( "Prefabs/Battle/UI/ComboUI", typeof( ComboUI ) ) ) as ComboUI;
			ComboUI.transform.parent = GameObject.Find( "BuffUIRoot" ).transform;
			ComboUI.Initialize( Owner as Player );
		}

		// When the shown icon changes, the buff's type, sign (a value of zero counts as positive)
		// and level pick the matching owner effect, which is started; a null icon starts nothing.
		BuffUI.IconChanged += ( sender, e ) =>
		{
			var instance = (BuffUI)sender;
			var icon = instance.CurrentIcon;

			if( icon != null )
			{
				var effectType = Logic_Character_Effect.GetEffectType( icon.BuffType, icon.BuffValue >= 0f );
				var effectLevel = Logic_Character_Effect.GetBuffEffectLevel( icon.BuffType, icon.BuffValue );
				EffectSession effect = Owner.Effect.GetBuffEffect( effectType, effectLevel );
				effect.Begin();
			}
		};

		m_HpRing.SetHP( 1f );

		BuffUI.Target = Owner.CacheTrans;

		// Effect
		this.EffectUIHelper = Owner.gameObject.AddComponent<EffectUIHelper>();
		this.EffectUIHelper.Initialize( this.Owner );

		_hasInitialized = true;
	}

	public void ShowRubberPullingInstruct( float power, Vector3 direction )
	{
		// Maps the owner's world position through the battle camera's viewport into GUI-camera
		// world space, so the hand sits over the character on screen.
		Vector3 vp = Singleton<BattleManager>.I.BattleCamera.camera.WorldToViewportPoint( Owner.CacheTrans.position );
		Vector3 pos = Singleton<GUIManager>.I.GUICamera.ViewportToWorldPoint( vp );

		Vector3 inverse = direction;
		// The pull point lies opposite the direction on the ground plane, at power times 2.5; for
		// example, direction (1,0,0) with power 2 gives an offset of (-5,0,0).
		inverse = new Vector3( -inverse.x, 0f, -inverse.z );
		float powerScale = power;
		Vector3 vp2 = Singleton<BattleManager>.I.BattleCamera.camera.WorldToViewportPoint( Owner.CacheTrans.position + inverse * powerScale * 2.5f );
		Vector3 slingPos = Singleton<GUIManager>.I.GUICamera.ViewportToWorldPoint( vp2 );

		if( handSprite == null )
		{
			// Created lazily on first call; a destroyed hand compares equal to null in Unity, so a
			// later call creates a fresh one.
			handSprite = Instantiate( Resources.Load( handPrefabPath ) ) as GameObject;
		}

		handSprite.transform.position = pos;
		handSprite.transform.localScale = Vector3.one*1.2f;

		// Pops from 1.2 to 1 over 0.5s, then slides to the pull point over 1s, then restarts by
		// calling this method again. The null check ends the loop once the hand is destroyed.
		iTween.ScaleTo( handSprite, iTween.Hash( "x", 1, "y", 1, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "oncomplete", (System.Action)delegate()
		{
			if( handSprite != null )
			{
				iTween.MoveTo( handSprite, iTween.Hash( "x", slingPos.x, "y", slingPos.y, "z", slingPos.z, "time", 1, "oncomplete", ( System.Action )( () =>
				{
					ShowRubberPullingInstruct( power, direction );
				} ) ) );
			}
		} ) );
	}

	public void HideRubberPullingInstruct()
	{
		if( handSprite != null )
		{
			iTween.Stop( handSprite );
			UnityEngine.Object.Destroy( handSprite );
		}
	}

	void OnEnable()
	{
		if( BuffUI )
		{
			BuffUI.gameObject.SetActive( true );
		}
	}

	void OnDisable()
	{
		if( BuffUI )
		{
			BuffUI.gameObject.SetActive( false );
		}
	}

	void Update()
	{
		if( _hasInitialized && Singleton<BattleManager>.I.BattleCamera.gameObject.activeSelf )
		{
			// Keeps the buff icons at the top of the owner's current bounds, but only while the
			// battle camera is active.
			BuffUI.Height = Owner.GetMaxBounds().y;
		}
	}

	/// <summary>
	/// Passing true does nothing; only false stops the player's idle and sling effects, and only
	/// the ones that exist.
	/// </summary>
	public void SetAttackBaseEffect( bool active )
	{
		var playerEffect = GetComponent<Logic_Player_Effect>();

		if( playerEffect && !active )
		{
			if( playerEffect.IdleEffect )
			{
				playerEffect.IdleEffect.Stop();
			}
			if( playerEffect.SlingEffect )
			{
				playerEffect.SlingEffect.Stop();
			}
		}
	}

	string handPrefabPath = "Effects/UI/Hand";
}
