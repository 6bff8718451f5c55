using System;
using UnityEngine;

public class Menu_Template : EX2D_GUIController
{
    /// <summary>
    /// Open the specified animationName.
    /// </summary>
    public override void Open(string animationName)
    {
        base.Open(animationName);
    }

    /// <summary>
    /// Close the specified animationName.
    /// </summary>
    public override void Close(string animationName)
    {
        base.Close(animationName);
    }

    protected override void PlayOpenAnimation(string animationName)
    {
        base.PlayOpenAnimation(animationName);
        // The position is reset after the base call, so the panel always opens centred on its
        // parent.
        gameObject.transform.localPosition = Vector3.zero;
        // Only the "Default" animation raises OnOpened here.
        if (animationName.Equals("Default"))
        {
            OnOpened();
        }
    }

    /// <summary>
    /// Raises the opened event.
    /// </summary>
    public override void OnOpened()
    {
        base.OnOpened();
    }

    /// <summary>
    /// Plaies the close animation.
    /// </summary>
    /// <param name="animationName">Animation name.</param>
    protected override void PlayCloseAnimation(string animationName)
    {
        base.PlayCloseAnimation(animationName);
    }

    /// <summary>
    /// Raises the closed event.
    /// </summary>
    public override void OnClosed()
    {
        base.OnClosed();
    }

    public override void OnButtonPressed(EX2D_Button iButton)
    {
                var btnName = iButton.name;    // Buttonの名前
        // Has no cases yet; every button is ignored.
        switch(btnName)
        {
            default:
                break;
            
        }
    }
}
