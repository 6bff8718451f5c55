/*
 * Declares LogoAnimationDestroyCallBack, a callback with no arguments or result.
 */
using UnityEngine;

public delegate void LogoAnimationDestroyCallBack();
