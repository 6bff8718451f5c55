/*
 * Base component for one state: StateManager sets Owner and calls OnAddState, OnEnter and OnExit.
 */
using UnityEngine;

public class State<T> : MonoBehaviour
{
	private T m_Owner;

	public T Owner{
		get{ return m_Owner; }
		set{ m_Owner = value; }
	}

	// 状態追加時に呼び出される関数.
	public virtual void OnAddState()
	{
	}

	// 状態変更時の開始処理を行う関数.
	public virtual void OnEnter()
	{
	}

	// 状態変更時の終了処理を行う関数.
	public virtual void OnExit()
	{
	}
}
