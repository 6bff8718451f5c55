/*
 * Drives one player's status ring in battle: HP and skill gauges, weapon icon, thumbnail, skill
 * and reserve buttons, and a dead-or-alive tint. InitializeWithPlayer binds a Player, or
 * deactivates the ring when given null, and then Initialize pushes every current value at once.
 * UpdateGauge repeats that refresh only while the battle has an active character. Update
 * re-evaluates the button states and the skill-button blink every frame. The flash and
 * recover-effect methods run short self-contained animations: the flashes through a coroutine that
 * destroys its overlay, the recover effect through two chained iTween value tweens on the label.
 */
using UnityEngine;
using System.Collections;


public class StatusRingController:MonoBehaviour
{
	/// <summary>
	/// Fetched from GUIManager in Start and read only by IsOpenedDialog.
	/// </summary>
	private	Menu_ActionDialog	changeMenu;
	private Menu_SkillSelect	skillMenu;
	public	exSpriteBorder		ringBgBorder;
	public	EX2D_Button			skillButton;
	public	EX2D_Button			reserveButton;
	[SerializeField]
	private	exSprite			skillButtonSprite;
	[SerializeField]
	private	exSprite			skillButtonEmitSprite;
	[SerializeField]
	private	exSpriteAnimation	weaponIcon;
	[SerializeField]
	private	ParticleSystem		reserveParticle;
	[SerializeField]
	private	ParticleSystem		turnParticle;
	public UIGaugeController	gauge;
	[SerializeField]
	private GameObject	thumbnail;
	[SerializeField]
	private Material	thumbMat;
	[SerializeField]
	private MeshRenderer[] ringMats;
	[SerializeField]
	private StatusRingOrientationHandler orientationHandler;
	[SerializeField]
	private exSpriteFont recoverLabel;
	public bool cancelMultiSkill;
	public Player Player { get; private set;}
	/// <summary>
	/// One UV per corner of the thumbnail quad. SetPlayerThumb clamps a copy of these into the
	/// player's atlas rectangle. The result is assigned to mesh.uv, so the count must match that
	/// mesh's vertex count.
	/// </summary>
	private Vector2[] defaultUv = new Vector2[4]{
			new Vector2(0, 0),
			new Vector2(1.0f, 1.0f),
			new Vector2(1.0f, 0),
			new Vector2(0, 1.0f),
		};


	/// <summary>
	/// Both buttons start disabled; UpdateButtons turns them on once the battle state allows it.
	/// </summary>
	void Start()
	{
		changeMenu = GUIManager.GetMenu<Menu_ActionDialog>( false );
		skillMenu = GUIManager.GetMenu<Menu_SkillSelect>( false );
		if( reserveButton != null )
			reserveButton.ButtonEnable = false;
		if( skillButton != null )
			skillButton.ButtonEnable = false;
	}

	public void InitializeWithPlayer(Player player)
	{
		// A null player hides the whole ring and leaves Player unset.
		if (player == null)
		{
			gameObject.SetActive( false );
			return;
		}
		Player	= player;
		Initialize();
	}

	public void Initialize()
	{
		gauge.SetHp( NormalizedHp() );
		gauge.SetSp( NormalizedSp() );
		UpdateSkillButtonAnim();
		UpdateButtons();
		SetWeaponIcon();
		SetPlayerThumb();
		SetColor();
	}

	public void UpdateGauge()
	{
		if( Player != null && Singleton<BattleManager>.I.ActiveCharacter != null )
		{
			gauge.UpdateHp( NormalizedHp() );
			// During SLING_HOLD the SP gauge shows remaining skill time instead of skill points,
			// because NormalizedSp switches its source. It uses SetSp rather than UpdateSp in that
			// state.
			if( Player != null && Player.State.Current == Logic_Character_State.STATE.SLING_HOLD)
			{
				//スキル使用のスキルポイント表示
				gauge.SetSp( NormalizedSp() );
			}
			else
			{
				gauge.UpdateSp( NormalizedSp() );
			}
			SetWeaponIcon();
			UpdateButtons();
			UpdateSkillButtonAnim();
			SetColor();
		}
	}
	/// <summary>
	/// Reacts only when _target has the same Id as this ring's player. It parents an orange overlay
	/// prefab under the gauge, and FlashObject fades it and then destroys it.
	/// </summary>
	public void FlashSkillGauge(Player _target)
	{
		if( Player != null && Player.Id == _target.Id )
		{
            GameObject flashObject = (GameObject)Instantiate(Resources.Load("Prefabs/UI/RingOrangeFront"));
            flashObject.transform.parent = gauge.transform;
            flashObject.transform.localPosition = new Vector3(-1.28f,-0.45f,15f);
            flashObject.transform.localRotation = Quaternion.identity;
            flashObject.transform.localScale = Vector3.one;
            StartCoroutine(FlashObject(flashObject, Color.red));
		}
	}
	public void FlashHPGauge(Player _target)
	{
		if( Player != null && Player.Id == _target.Id )
		{
			GameObject flashObject = (GameObject)Instantiate(Resources.Load("Prefabs/UI/RingBlueFront"));
            flashObject.transform.parent = gauge.transform;
			flashObject.transform.localPosition = Vector3.back * 15f;
			flashObject.transform.localRotation = Quaternion.identity;
			flashObject.transform.localScale = Vector3.one;
            StartCoroutine(FlashObject(flashObject, Color.red));
		}
	}



	/// <summary>
	/// Starts black, fades alpha in over half of _time, holds for 0.1s, then fades out over the
	/// other half and destroys obj. With the default 0.3, t is 0.15: about 0.15s in, 0.1s hold,
	/// 0.15s out.
	/// </summary>
	IEnumerator FlashObject(GameObject obj, Color _col, float _time = 0.3f)
	{
		obj.renderer.material.color = Color.black;
		float t = _time / 2f;
		float cnt = 0;
		while (cnt < t) {
			float c = Mathf.Min(1f, cnt / t);
			obj.renderer.material.color = new Color(_col.r, _col.g, _col.b, c);
			yield return null;
			cnt += Time.deltaTime;
		}
		yield return new WaitForSeconds(0.1f);
		// Resetting to t makes the fade-out start from full alpha even if the fade-in loop
		// overshot t by a frame.
		cnt = t;
		while (cnt > 0) {
			float c = Mathf.Max(0f, cnt / t);
			obj.renderer.material.color = new Color(_col.r, _col.g, _col.b, c);
			yield return null;
			cnt -= Time.deltaTime;
		}
		Destroy( obj );
	}

	/// <summary>
	/// Returns early, leaving both buttons as they were, when there is no active player or no bound
	/// Player.
	/// </summary>
	private void UpdateButtons()
	{
		var activePlayer = Singleton<BattleManager>.I.GetActivePlayer();
        if( activePlayer == null )
            return;
        if( Player == null )    return;

        // The skill button needs this ring's player to be alive, to be the active player, and to
        // be in ATTACK_HOLD. The reserve button depends on the active player's state plus this
        // player's CanReserve, so it can be enabled on a ring whose player is not the active one.
        bool skillButtonEnable = !Player.Status.IsDie && Player.Id == activePlayer.Id
                                && Player.State.Current == Logic_Character_State.STATE.ATTACK_HOLD
                                && !GUIManager.GetMenu<Menu_FaceInGame>( false ).InputLocker.IsLocked
                                && IsButtonControllableState();
        bool reserveButtonEnable = Player.CanReserve
                                && activePlayer.State.Current == Logic_Character_State.STATE.ATTACK_HOLD
                                && !GUIManager.GetMenu<Menu_FaceInGame>( false ).InputLocker.IsLocked
                                && IsButtonControllableState();
		// In co-op, reserve additionally requires CoopManager to report the active player as
		// controllable on this side.
		if( Singleton<DataTransferManager>.I.CoopMode )
		{
			reserveButtonEnable = reserveButtonEnable && Singleton<CoopManager>.I.IsControllablePlayer(activePlayer.Id);
		}

		if( skillButton != null ){
            // Buttons are renamed with the player Id on every call, which gives each ring's
            // buttons distinct names.
            skillButton.name = "SkillButton" + Player.Id;
			skillButton.ButtonEnable = skillButtonEnable;
		}
		if( reserveButton != null ){
            reserveButton.name = "ReserveButton" + Player.Id;
			reserveButton.ButtonEnable = reserveButtonEnable;
		}
	}

	/// <summary>
	/// Runs every frame, so the buttons track state changes between UpdateGauge calls.
	/// </summary>
	private void Update()
	{
		UpdateButtons();
		UpdateSkillButtonBlink();
	}

	/// <summary>
	/// True in TURN_MAIN or MANUAL_EXCHANGE_PLAYERS. It is also true in any battle state while the
	/// skill button carries an InstructionArrow component.
	/// </summary>
	private bool IsButtonControllableState()
	{
		if(
			Singleton<BattleManager>.I.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN ||
			Singleton<BattleManager>.I.State.CurrentStateNo == BATTLE_STATE.MANUAL_EXCHANGE_PLAYERS ||
			(
				skillButton != null &&
				skillButton.gameObject.GetComponent<InstructionArrow>()
			)
           )
			return true;
		else return false;
	}

	/// <summary>
	/// Any dialog state other than Closed counts as open, including states on the way to or from
	/// Closed.
	/// </summary>
	private bool IsOpenedDialog
	{
		get
		{
			if( changeMenu.GetState() != EX2D_GUIController.State.Closed ||
				skillMenu.GetState() != EX2D_GUIController.State.Closed )
				return true;
			else return false;
		}
	}

	/// <summary>
	/// Swaps the skill button between the two atlas sprites by whether the sling skill is
	/// available, then commits the change.
	/// </summary>
	private void UpdateSkillButtonAnim()
	{
		if( skillButtonSprite != null )
		{
			exAtlas atlas = skillButtonSprite.atlas;
			if (Player.Status.IsAvailableSlingSkill()) {
				skillButtonSprite.SetSprite (atlas, atlas.GetIndexByName ("btn_skill_max_en"), true);
			} else {
				skillButtonSprite.SetSprite (atlas, atlas.GetIndexByName ("btn_skill_empty_en"), true);
			}
			skillButtonSprite.Commit();
		}
	}

	private void UpdateSkillButtonBlink()
	{
		//バトル中のみ点滅
		if( Player.Status.IsAvailableSlingSkill() && Player.IsAppear && skillButtonEmitSprite != null ) {
			skillButtonEmitSprite.renderer.enabled = true;
			// Emission pulses as |sin(3.14·time)|/2, so it ranges from 0 to 0.5 and repeats about
			// once per second. At time 0.5 it is about 0.5; at time 1.0 it is about 0.
			float fEmissionIntensity = (Mathf.Abs(Mathf.Sin(3.14f*Time.time)))/2;
			skillButtonEmitSprite.renderer.material.SetColor( "_Emission", new Color(fEmissionIntensity,fEmissionIntensity,fEmissionIntensity, fEmissionIntensity) );
		}else if( skillButtonEmitSprite != null ) {
			skillButtonEmitSprite.renderer.enabled = false;
		}
	}

	/// <summary>
	/// Gray when the player is dead, otherwise white. The tint goes to all child exSprites, the
	/// ring mesh materials and the thumbnail material, and then the gauge HP color is set from the
	/// player.
	/// </summary>
	private void SetColor()
	{
		Color col;
        if( Player != null && Player.Status.IsDie )
		{
			col = Color.gray;
		}
		else
		{
			col = Color.white;
		}
		var sprites = transform.GetComponentsInChildren <exSprite>();
		foreach( exSprite spr in sprites )
		{
			spr.color = col;
			spr.Commit();
		}
		foreach( var meshMat in ringMats )
		{
			meshMat.material.SetColor( "_Color", col );
		}
		// sharedMaterial changes the material asset itself, so every renderer using it takes the
		// same tint.
		thumbnail.renderer.sharedMaterial.SetColor( "_Color", col );

        if( Player != null )
            gauge.SetHpColor( Player.HPColor );
	}

	private void SetWeaponIcon()
	{
        if( Player == null )    return;
        // The frame index is the weapon type's enum value within the default animation.
        weaponIcon.SetFrame( weaponIcon.defaultAnimation.name, (int)Player.WeaponControl.Type );
		weaponIcon.Resume();
	}

	/// <summary>
	/// Falls back to 1 with no player; otherwise HP/MaxHP, so 30 of 120 gives 0.25.
	/// </summary>
	private float NormalizedHp()
	{
        if( Player == null )    return 1.0f;
        return (float)Player.Status.HP / (float)Player.Status.MaxHP;
	}
	private float NormalizedSp()
	{
        if( Player == null )    return 1.0f;
        if( Player.State.Current == Logic_Character_State.STATE.SLING_HOLD)
        {
            return Player.Status.NormalizedSkillTime;
        }
        else
        {
            return Player.Status.NormalizedSkillPoint;
        }
	}
	
	/// <summary>
	/// Looks up the player's UV rectangle by Id string. Without a matching key the texture is still
	/// replaced but the mesh keeps its current UVs.
	/// </summary>
	private void SetPlayerThumb()
	{
		var atlasInfo = DynamicAtlas.GetAtlas( ConstantAtlasName.PLAYR_THUMB );
		if( atlasInfo.material != null && Player != null )
		{
			thumbMat.mainTexture = atlasInfo.material.mainTexture;
			Mesh mesh = thumbnail.GetComponent<MeshFilter>().mesh;
			if( atlasInfo.uvs.ContainsKey(Player.Id.ToString()) )
			{
				var uvInfo = atlasInfo.uvs[Player.Id.ToString()];
				// Works on a copy so defaultUv keeps 0..1 corners for later calls. Clamping maps
				// each corner onto the rectangle: with xMin 0.25 and xMax 0.5, x=0 becomes 0.25
				// and x=1 becomes 0.5.
				var workUV = new Vector2[defaultUv.Length];
				System.Array.Copy( defaultUv, workUV, defaultUv.Length );
				for( int i = 0; i < defaultUv.Length; i++ )
				{
					workUV[i].x = Mathf.Clamp( workUV[i].x, uvInfo.xMin, uvInfo.xMax );
					workUV[i].y = Mathf.Clamp( workUV[i].y, uvInfo.yMin, uvInfo.yMax );
				}
				mesh.uv = workUV;
			}
		}
	}

	public StatusRingOrientationHandler OrientationHandler
	{
		get
		{
			return orientationHandler;
		}
	}

	/// <summary>
	/// Stops any running tween on the label first. The label then rises from 20 units below to its
	/// origin while fading in over 0.43s, and after a delay it moves up 14 units while fading out
	/// over 0.33s.
	/// </summary>
	public void ShowRecoverEffect( int recoverHp )
	{
		if( recoverLabel == null ) return;
		iTween.Stop( recoverLabel.gameObject );
		Color textColor = new Color( 58f / 255f, 225f / 255f, 26f / 255f);
		recoverLabel.text = recoverHp.ToString();
		Transform trans = recoverLabel.transform;
		Hashtable args = new Hashtable();
		args.Add( "from", 0f );
		args.Add( "to", 1f );
		args.Add( "time", 0.43f );
		args.Add( "onupdate", (System.Action<float>)((float t)=>
		{
				trans.localPosition = new Vector3(0, (1 - t) * (-20), -1);
				// textColor is captured by both lambdas, so each alpha write persists across tween
				// updates.
				textColor.a = t;
				recoverLabel.botColor = textColor;
				recoverLabel.topColor = textColor;
				recoverLabel.Commit();
		}));
		args.Add( "easetype", iTween.EaseType.easeOutQuad );
		args.Add( "oncomplete", (System.Action)(()=>
		{
			// The same Hashtable is reused for the second tween; oncomplete is removed so it does
			// not start a third.
			args["easetype"] = iTween.EaseType.easeInQuad;
			args["onupdate"] = (System.Action<float>)((float t)=>
			{
				trans.localPosition = new Vector3(0, t * (14), -1);
				textColor.a = 1 - t;
				recoverLabel.botColor = textColor;
				recoverLabel.topColor = textColor;
				recoverLabel.Commit();
			});
			args["time"] = 0.33f;
			// The delay totals 0.54s before the fade-out begins.
			args["delay"] = 0.34f + 0.12f + 0.08f;
			args.Remove( "oncomplete" );
			iTween.ValueTo( recoverLabel.gameObject, args );
		}));
		iTween.ValueTo( recoverLabel.gameObject, args );
	}

	public void SetActiveAttention( bool active )
	{
		if( active )
		{
		}
	}
}
