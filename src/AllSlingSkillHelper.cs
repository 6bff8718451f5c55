/*
 * Extension that reports whether the player's AllSlingSkillState exists and is enabled; a missing
 * component counts as inactive.
 */
using UnityEngine;

public static class AllSlingSkillHelper {

	public static bool IsAllSlingSkillActive (this Player player) {
		var state = player.ComponentCache.GetComponent<AllSlingSkillState>(false);
		return state && state.enabled;
	}
}
