/*
 * Shows a level-up popup whose text lists the max stamina and max cost gains. Open builds the text
 * and starts the dialog hidden at zero scale. OnOpened tweens it up to full size in 0.2 seconds,
 * and Close tweens it back down to zero. Each tween reports the base open or closed event only
 * when it finishes.
 */
using UnityEngine;

public class Menu_LevelUpDetailDialog : EX2D_GUIController {
	
	[SerializeField]
	private EX2D_Button		forwardButton;
	
	[SerializeField]
	private TextMesh		descText;
	
	[SerializeField]
	private exSprite		bg;
	
	public override void OnButtonPressed (EX2D_Button iButton)
	{
		Debug.Log("Button Pressed "+iButton.name);
		
		// Buttons are matched by GameObject name, not by reference.
		if(iButton.name == forwardButton.name) // yes
		{
			Close("None");
		}
	}
	
	public void Open(int increasedMaxAction, int increasedMaxCost)
	{
		if(bg)
			bg.renderer.enabled = false;
		transform.localScale = Vector3.zero;
		
		string desc = GameString.GetString( Message.Ingame_msg.LEVELUP_DETAIL);
		
		// Each line is appended only for a positive gain; for example, Open(3, 0) adds the stamina
		// line formatted with "3" and no cost line.
		if(increasedMaxAction > 0)
			desc += string.Format(GameString.GetString(Message.Ingame_msg.LEVELUP_DETAIL_STAMINA), increasedMaxAction.ToString());
		
		if(increasedMaxCost > 0)
			desc += string.Format(GameString.GetString(Message.Ingame_msg.LEVELUP_DETAIL_COST), increasedMaxCost.ToString());;
		
		descText.text = desc;
		
		Open();
	}
	
	public override void OnOpened ()
	{
		forwardButton.gameObject.SetActive(true);
		if(bg)
			bg.renderer.enabled = true;
		
		// base.OnOpened is deferred until the scale-up completes.
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeOutBack, "time", 0.2f, "oncomplete", (System.Action)(()=>{base.OnOpened();})));
		
		
	}
	
	public override void Close (string animationName = "None")
	{
		// This override never calls the base Close; it hides the background, then raises
		// base.OnClosed once the 0.2-second shrink ends.
		if(bg)
			bg.renderer.enabled = false;
		// close
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "easetype", iTween.EaseType.easeOutBack, "time", 0.2f, "oncomplete", (System.Action)(()=>{base.OnClosed();})));
			
	}
}
