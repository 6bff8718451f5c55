/*
 * Serializable pairing of a string key with an EventMessage target.
 */
using System;
using UnityEngine;

[Serializable]
public class ButtonBannerObj
{
	public string key;
	public EventMessage target;
}
