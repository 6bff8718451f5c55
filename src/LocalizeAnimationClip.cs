/*
 * On Start, when the system language is not Japanese, replaces the sprite animation's default clip
 * and its first clip with LocalizedAnimClip. The animations list must already hold at least one
 * entry.
 */
using UnityEngine;

public class LocalizeAnimationClip : MonoBehaviour {

	public exSpriteAnimClip LocalizedAnimClip;

	void Start () {
		Localize();
	}

	public void Localize() {
		Language language = LocalizationManager.I.GetSystemLanguage();
		if( Language.JA == language ) {
			return;
		}
		exSpriteAnimation animation = GetComponent<exSpriteAnimation>();
		animation.defaultAnimation = LocalizedAnimClip;
		animation.animations[0] = LocalizedAnimClip;
	}
}
