/*
 * Moves the turn-count text to x = 110 plus 25 per character after the first, so a count of "12"
 * lands at x 135.
 */
using UnityEngine;

public class AddLimitTurn : YourLimitTurn {
	protected override void UpdateSprites() {
		if (m_TurnCountFont == null) {
			return;
		}
		int index = 0;

		if (!string.IsNullOrEmpty(m_TurnCountFont.text)) {
			index = m_TurnCountFont.text.Length - 1;
		}

		m_TurnCountFont.transform.localPosition = new Vector3(110.0f + 25.0f * index, 0.0f, -2.0f);
	}
}
