/*
 * Shows a target character's name and a weak-types label, and plays that character's Libra arrow
 * from Show until the panel closes.
 */
using UnityEngine;

public class Menu_Libra : EX2D_GUIController {
	
	private CharacterBase			character;
	
	[SerializeField]
	private TextMesh				nameText;
	
	[SerializeField]
	private TextMesh				weakText;
	
	public override void OnButtonPressed (EX2D_Button iButton)
	{
		if(iButton.name == "Close_Button")
		{
			Close();	
		}
	}
	
	public void Show(CharacterBase target)
	{
		character = target;
		nameText.text = character.DisplayName;
		weakText.text = GameString.GetString(Message.Ingame_msg.WEAKTYPES) + ":";
		character.UI.LibraArrow.Play();
		Open();
	}
	
	public override void OnOpened ()
	{
		base.OnOpened ();
	}
	
	public override void OnClosed ()
	{
		// Guards against a close that comes before any Show has set a character.
		if(character != null)		
			character.UI.LibraArrow.Stop();
		base.OnClosed ();
	}
	
}
