/*
 * Turns a player at the start of the game. OnEnter records the current rotation and the rotation
 * facing the move direction. Update advances a 0-to-1 timer by m_Speed times the frame time and
 * slerps between the two rotations. When the timer reaches 1, Update switches to NextStateNumber.
 */
using UnityEngine;


/// <summary>
/// Player用ゲーム開始直後のTurn状態
/// </summary>
public class State_Player_Turn : State<CharacterBase>
{
    // カウンタ
    private float m_Timer;

    //開始時クォータニオン
    private Quaternion m_StartQuat = Quaternion.identity;
    //終了時クォータニオン
    private Quaternion m_TargetQuat = Quaternion.identity;
    //ターン速度
    [SerializeField]
    private float m_Speed = 105f; //拡大モデル時に使用する数値
    
    /// <summary>
    /// The state Update switches to once the turn finishes. The caller sets it before entering.
    /// </summary>
    private Logic_Character_State.STATE m_NextStateNumber;
    public Logic_Character_State.STATE NextStateNumber
    {
        get { return m_NextStateNumber; }
        set { m_NextStateNumber = value; }
    }

    public override void OnEnter()
    {
        // The timer is the slerp fraction, so it runs from 0 to 1 rather than in seconds.
        m_Timer = 0.0f;

        var targetPos = this.Owner.CacheTrans.position + this.Owner.Move.MoveDir * 5.0f;
        targetPos = new Vector3(targetPos.x, 0.0f, targetPos.z);
        m_TargetQuat = Quaternion.LookRotation(Owner.Move.MoveDir);
        m_StartQuat = Owner.CacheTrans.rotation;
    }

    private void Update()
    {
        // With the default speed of 105 at 60 fps, one frame adds about 1.75. The timer clamps to
        // 1 and the state changes in the first Update.
        m_Timer += m_Speed * Time.deltaTime;

        if (m_Timer >= 1f)
        {
            m_Timer = 1f;
            this.Owner.State.Change(NextStateNumber, true);
        }
        Owner.CacheTrans.rotation = Quaternion.Slerp(m_StartQuat, m_TargetQuat, m_Timer);
    }

    public override void OnExit()
    {
    }
}
