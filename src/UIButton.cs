/*
 * Touch, press and long press callbacks, each given the EX2D_Button.
 */
using UnityEngine;

public delegate void	OnButtonTouchedDelegate(EX2D_Button btn);
public delegate void	OnButtonPressedDelegate(EX2D_Button btn);
public delegate void	OnButtonLongPressedDelegate(EX2D_Button btn);
