/*
 * Copies mColor onto the sibling exSprite every frame, so animating mColor recolors the sprite.
 */
using UnityEngine;

public class EX2D_AlphaAnimation:MonoBehaviour{
	exSprite mSprite;
	public Color mColor;
	
	public void Start(){
		mSprite = GetComponent<exSprite>();
	}
	
	public void Update(){
		mSprite.color = mColor;
	}
}
