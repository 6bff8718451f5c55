/*
 * Keeps numbered State components on an owner's GameObject and switches between them. Only the
 * entered state is enabled, and its hooks are called on the way in and out. AddState must register
 * a number before Change can enter it.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class StateManager<T_NUMBER, T_OWNER> where T_OWNER : MonoBehaviour
{
	// 状態の種類.
	private T_NUMBER m_CurrentStateNo;
	private T_NUMBER m_PrevState;

	// 状態リスト --- <状態番号,実体>.
	private Dictionary<T_NUMBER, State<T_OWNER>> m_StateList = new Dictionary<T_NUMBER, State<T_OWNER>>();

	public void AddState(T_NUMBER state_no, System.Type type, T_OWNER owner)
	{
		// The component is attached and OnAddState runs before registration, and a repeated
		// state_no throws at the final Add.
		State<T_OWNER> state = owner.gameObject.AddComponent(type) as State<T_OWNER>;

		if(state == null)
		{
			Debug.LogError("State is Null!!!");
			return;
		}

		// 情報を設定してやる.
		state.Owner = owner;

		// 追加時の処理.
		state.OnAddState();

		// 進入前は非稼働にしておく.
		state.enabled = false;

		// リストに追加してやる.
		m_StateList.Add(state_no, state);
	}

	/// <summary>
	/// If state_no is not registered, the current state is still exited and disabled, while
	/// CurrentStateNo keeps its old value.
	/// </summary>
	public void Change(T_NUMBER state_no)
	{
		// 現在の状況を判定する.
		if (m_StateList.ContainsKey( m_CurrentStateNo )) {

			// 現在の状態を退出し.
			State<T_OWNER> currentState = m_StateList [m_CurrentStateNo];
			if (currentState != null) {
				currentState.OnExit ();
				currentState.enabled = false;
				m_PrevState = m_CurrentStateNo;
			}
		}

		// 次の状態があったら.
		if (m_StateList.ContainsKey(state_no)) {

			// 状態を切り替える.
			m_CurrentStateNo = state_no;

			State<T_OWNER> nextState = m_StateList [m_CurrentStateNo];
			if (nextState != null) {
				// 次の状態を稼働状態にして.
				nextState.enabled = true;

				// 開始処理を実行する.
				nextState.OnEnter ();
			}
		}
	}

	public T_NUMBER CurrentStateNo{ get{ return m_CurrentStateNo; } }
	public T_NUMBER PrevStateNo{ get{ return m_PrevState; } }

	// 登録されているステート情報の取得.
	public State<T_OWNER> GetState( T_NUMBER no )
	{
		// An unregistered number throws KeyNotFoundException.
		return m_StateList[no];
	}
}
