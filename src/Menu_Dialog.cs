/*
 * Dialog that reports itself opened immediately, then grows from zero to full scale over 0.2
 * seconds with an overshooting ease.
 */
using UnityEngine;

public class Menu_Dialog : Dialog
{
	//-----------------------------------------------.
	// protected / private メンバ関数.
    protected override void PlayOpenAnimation( string animationName )
    {
        OnOpened();
        transform.localScale = Vector3.zero;

        iTween.ScaleTo( gameObject, iTween.Hash(
              "scale", Vector3.one
            , "easetype", iTween.EaseType.easeOutBack
            , "time", 0.2f
        ) );
    }
}
