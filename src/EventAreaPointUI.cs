/*
 * Shows a dungeon name and a "turn/max" count, and can step that count down one turn at a time
 * before calling a callback.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The event area's turn counter: the dungeon name and the turns left, counted down one by one.
/// </summary>
public class EventAreaPointUI : MonoBehaviour
{
	public const string effectPath = "effect/ui/eventareapoint";
	public const int effectVersion = 1;

	[SerializeField]
	private TextMesh m_TextDungeonName;
	[SerializeField]
	private TextMesh m_TextTurn;
	[SerializeField]
	private float m_CountInterval = 0.2f;

	private int m_Turn;
	private int m_MaxTurn;

	public void SetTexts(int turn, int maxTurn, string dungeonName)
	{
		m_MaxTurn = maxTurn;
		m_TextDungeonName.text = dungeonName;
		// m_MaxTurn is stored first, so the text shows the new maximum.
		SetTurn(turn);
	}

	public void CountDownTo(int turn, Action onComplete)
	{
		StartCoroutine(CountDown(turn, onComplete));
	}

	private IEnumerator CountDown(int turn, Action onComplete)
	{
		// Takes one step per m_CountInterval: going from 5 to 2 it shows 4, 3 and then 2, over 0.6
		// s at 0.2 s per step. If turn is not below the shown turn, onComplete runs at once.
		while (turn < m_Turn) {
			yield return new WaitForSeconds(m_CountInterval);
			SetTurn(m_Turn - 1);
		}
		if (onComplete != null)
			onComplete();
	}

	private void SetTurn(int turn)
	{
		m_Turn = turn;
		m_TextTurn.text = turn + "/" + m_MaxTurn;
	}
}
