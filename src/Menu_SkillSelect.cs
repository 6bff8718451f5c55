/*
 * Skill-selection popup. Open locks the in-game face menu's input; OnOpened slides the panel up
 * from 1000 units below; Close slides it back down and releases the lock. Initialize must receive
 * the player first, because it fills in the sling skill title and description and decides whether
 * the skill button is enabled. The skill button closes the popup and sends a sling-skill start
 * operation through the player's operator.
 */
using UnityEngine;

public class Menu_SkillSelect : EX2D_GUIController
{
	[SerializeField]
	private TextMesh slingSkillTitle;

	[SerializeField]
	private EX2D_Button slingSkillButton;

	[SerializeField]
	private EX2D_Button cancelButton;

	[SerializeField]
	private GameObject skillNameBg;

	[SerializeField]
	private TextMesh textDescription;

	[SerializeField]
	private TextMesh notenoughSling;

	private Player player;

	public override void OnButtonPressed (EX2D_Button iButton)
	{
		// Buttons are matched by GameObject name, not by reference.
		Debug.Log (iButton.name);
		if (iButton.name == slingSkillButton.name) {
			OnSlingSkill ();
		} else if (iButton.name == cancelButton.name) {
			OnCancel ();
		}
	}

    public override void Open (string animationName = "None")
    {
	    GUIManager.GetMenu<Menu_FaceInGame>().InputLocker.Lock(this);
	    base.Open(animationName);
	}

	public override void OnOpened ()
	{
		// Drops the panel 1000 units so the tween to local y 0 slides it into view. base.OnOpened
		// and the UI refresh wait until the slide finishes.
		transform.localPosition = Vector3Utils.AddY (transform.localPosition, -1000f);
		iTween.MoveTo (gameObject, iTween.Hash (
			"y",        0, 
			"islocal",  true, 
			"time",     0.3f,
			"easetype", iTween.EaseType.easeInOutCubic,
		    "oncomplete", (System.Action)(() => 
		    {
				base.OnOpened();
		    	GUIManager.GetMenu<Menu_FaceInGame>().UpdateUI();
			})));
	}

	public override void Close (string animationName = "None")
	{
		iTween.MoveTo (gameObject, iTween.Hash (
			"y",        -1000, 
			"islocal",  true, 
			"easetype", iTween.EaseType.easeInOutCubic, 
			"time",     0.3f, 
			"oncomplete", (System.Action)(() => 
			{
				base.OnClosed ();
				GUIManager.GetMenu<Menu_FaceInGame>().UpdateUI();
			})));

		// Unlock runs at once rather than in the callback, so input comes back while the panel is
		// still sliding out.
		GUIManager.GetMenu<Menu_FaceInGame>().InputLocker.Unlock(this);
	}

	public void Initialize (Player player)
	{
		this.player = player;

		slingSkillButton.gameObject.SetActive (true);

		if (player.Parameter.WeaponParam.HaveSling)
		{
			skillNameBg.SetActive (true);

			// Only the weapon's first skill is shown.
			SkillModel skill = player.Parameter.WeaponParam.Skills [0];
			slingSkillTitle.text = skill.name;
            TextWordWrapper wordWrapper = textDescription.GetComponent<TextWordWrapper>();
            textDescription.text = wordWrapper.WrapText(GameString.DecodeString(skill.description));

			if (player.Status.IsAvailableSlingSkill () == true)
			{				
				slingSkillButton.SetGrayScale (false);
				slingSkillButton.collider.enabled = true;
                notenoughSling.renderer.enabled = false;
			} 
			else 
			{
				slingSkillButton.SetGrayScale (true);
				slingSkillButton.collider.enabled = false;
                notenoughSling.renderer.enabled = true;
				notenoughSling.text = GameString.GetStringInGame("SKILL_NOT_ENOUGH_SP");
			}

			// This check runs after the SP check and overrides it: the button is disabled and the
			// shortfall message is hidden.
			if (player.Status.IsCountDownDeathInvokeTurn == true)
			{
				slingSkillButton.SetGrayScale (true);
				slingSkillButton.collider.enabled = false;
				notenoughSling.renderer.enabled = false;
			}
		} 
		else 
		{
			// Without a sling, the title and description are blanked and the button is grey and
			// unclickable.
			slingSkillTitle.text = string.Empty;
			textDescription.text = string.Empty;

			// This one weapon name gets the no-weapon message; every other weapon without a sling
			// gets the no-skill message.
			if (player.Parameter.WeaponParam.Name == "w_g_1000_01") {
	
				notenoughSling.text = GameString.GetStringInGame ("WEAPON_NOT_HAVE");

			} else {

				notenoughSling.text = GameString.GetStringInGame ("SKILL_NOT_HAVE");

			}

			slingSkillButton.SetGrayScale (true);
			slingSkillButton.collider.enabled = false;

			skillNameBg.SetActive(false);
		}
	}

	private void OnSlingSkill ()
	{
		Close ();

		// Builds a start operation in SLING_SKILL mode and runs it through the player stored by
		// Initialize.
		PlayerSlingSkillStartOperation op = new PlayerSlingSkillStartOperation ();
		op.SkillMode = PLAYER_SKILL_MODE.SLING_SKILL;
		player.Operator.ExecuteOperations (op);
	}	

	private void OnCancel ()
	{
		Close ();
	}
}
