/*
 * Debug menu whose open and close play the base animation and then any transition set on the
 * object with the same name. After any button press, it slides out to the right and opens the
 * opening menu, which slides in from the right. "Close" also calls OnEscape, which does nothing
 * here.
 */
using UnityEngine;


public class Menu_Debug : EX2D_GUIController
{
	//-----------------------------------------------.
	// public メンバ関数.
    //表示
	public override void Open( string animationName )
	{
		base.Open( animationName );
	}
	
	protected override void PlayOpenAnimation( string animationName )
	{
		base.PlayOpenAnimation( animationName );

		// transitionパターンを設定してるなら再生させます.
		EX2D_GUITransition.ExecAnimation( gameObject, animationName );
	}
	
	public override void OnOpened()
	{
		base.OnOpened();
	}

	//非表示
	protected override void PlayCloseAnimation( string animationName )
	{
		base.PlayCloseAnimation( animationName );
		
		// transitionパターンを設定してるなら再生させます.
		EX2D_GUITransition.ExecAnimation( gameObject, animationName );
	}
	
	public override void OnClosed()
	{
		base.OnClosed();
		
	}

    // ボタンイベント
    public override void OnButtonPressed(EX2D_Button iButton)
    {
		switch( iButton.name )
		{
		case "Close":
			OnEscape();
			break;
		case "AddRank":
			break;
		case "SubRank":
			break;
		case "AllClear":
			break;
		case "AddCredit10":
			break;
        case "AddCredit20":
            break;
        case "ClearLoginRoulette":
            break;

		case "ForceCredit1":
			break;
		}
	
        // Runs for every button name, including names not listed in the switch.
        Close("RightOut");
        GUIManager.GetMenu<Menu_Opening>().Open("RightIn");
    }
    public override void OnEscape()
    {
    }
	
    protected override bool OnTouchEnded(Vector3 inputPosition)
    {
        return base.OnTouchEnded(inputPosition);

    }
}
