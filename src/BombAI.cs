/*
 * AI component whose Play hands the owning Bomb's operator one BombCountDownOperations per call,
 * with the owner cached once in Awake.
 */
using UnityEngine;


/// <summary>
/// 爆弾敵AI
/// </summary>
public class BombAI : MonoBehaviour, ICharacterAI
{

	private Bomb m_owner;

	#region MonoBehaviour methods
	private void Awake()
	{
		m_owner = this.GetComponent<Bomb>(true);
	}
	#endregion

    #region method

    public void Play()
    {
        m_owner.Operator.ExecuteOperations(new BombCountDownOperations());
    }

    #endregion

}
