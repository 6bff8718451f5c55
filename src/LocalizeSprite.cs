/*
 * Declares cached sprite, language and base-name fields. Start and SwitchSprite have empty bodies
 * and change nothing.
 */
using UnityEngine;

public class LocalizeSprite : MonoBehaviour {


    private exSprite m_CachedSprite;
    private Language m_CachedLanguage = Language.MAX_NUM;
    private string m_CachedBaseName = string.Empty;


	public void Start () {
	}

	public void SwitchSprite(Language language) {
	}
}
