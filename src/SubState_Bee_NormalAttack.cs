/*
 * The bee's normal attack, run as a chain of steps in Update. Entering initializes the queen bee
 * and starts at START_TURN. The queen turns toward the attack target, flies out along an arc up to
 * QueenRange, pauses 0.5 seconds, flies back to the bee, and FINAL then returns the owner to WAIT
 * and ends the turn. The queen is detached from the bee while flying and reparented on its return.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ハチの攻撃のサブステート
/// </summary>
public class SubState_Bee_NormalAttack : State<CharacterBase>
{
    // ステート
    enum SUB_STATE : int
    {
        WAIT = 0,
        START_TURN,         // 向きを敵に向ける
        MOVE_TO_TRAGET,     // Damage計算のために敵のついた後
        ATTACK,            
        WAIT_DAMAGE,        // 少し待って戻る
        COME_BACK,          // 戻る
        FINAL,
    };

    /// <summary>
    /// Update drives this field; WAIT does nothing, so a step that starts a coroutine sets WAIT and
    /// the coroutine or its callback sets the next step. FINAL ends the turn and goes back to WAIT.
    /// </summary>
    SUB_STATE m_SubState = SUB_STATE.WAIT;


    readonly string HIT_EFFECT_PATH = "Effects/Enemy/Bee";

    public SubState_Bee_NormalAttack()
    {
    }


    /// <summary>
    /// The hit effect is loaded once, when the component wakes, ahead of any attack.
    /// </summary>
    private void Awake()
    {
        // miss処理でヒットエフェクトを一つ利用する。
        Singleton<EffectManager>.I.LoadEffect(HIT_EFFECT_PATH);
    }


    /// <summary>
    /// init state
    /// </summary>
    public override void OnEnter()
    {
        // The owner must be a Bee, or the as-cast gives null and the next line throws.
        Bee self = Owner as Bee;

        // The queen is initialized again on every entry, with this sub-state passed in.
        self.QueenBee.Init(this);

        m_SubState = SUB_STATE.START_TURN;
    }

    /// <summary>
    /// update
    /// </summary>
    private void Update()
    {
        Bee self = Owner as Bee;

        switch (m_SubState)
        {
            // 敵の方向を向く。
            case SUB_STATE.START_TURN:

                // 攻撃の向きを変える。
                Vector3 targetVec = self.AttackTarget.CacheTrans.position - Owner.CacheTrans.position;
                Quaternion rot = Quaternion.LookRotation(targetVec);
                // The unit direction stored here is used by MoveToTarget for both its step and its
                // end point.
                self.QueenBee.MoveDir = targetVec.normalized;

                // 向きを変えて次のstateへ
                Coroutine c = StartCoroutine(AIUtil.RotateToAngle(self.QueenBee.CacheTrans, self.QueenBee.CacheTrans.rotation, rot, 1.0f, 0.5f,
                                                                () =>
                                                                {
                                                                    // Runs when the rotation coroutine finishes and
                                                                    // moves the chain on to the flight out.
                                                                    m_SubState = SUB_STATE.MOVE_TO_TRAGET;
                                                                }));

                m_SubState = SUB_STATE.WAIT;
                break;


            case SUB_STATE.MOVE_TO_TRAGET:
                StartCoroutine(MoveToTarget());
                m_SubState = SUB_STATE.WAIT;
                break;


            case SUB_STATE.WAIT_DAMAGE:
                StartCoroutine(WaitMomant(() =>
                {
                    m_SubState = SUB_STATE.COME_BACK;
                }));

                m_SubState = SUB_STATE.WAIT;
                break;

            case SUB_STATE.COME_BACK:
                StartCoroutine(CameBackHome());
                m_SubState = SUB_STATE.WAIT;
                break;

            case SUB_STATE.FINAL:
                // The state change comes before the turn ends, and m_SubState then goes back to
                // WAIT so Update stays idle until the next OnEnter.
                Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
                Owner.Operator.ExecuteOperations(new FinishTurnOperation());
                m_SubState = SUB_STATE.WAIT;
                break;
        }
    }

    /// <summary>
    /// ハチが敵に近づく
    /// </summary>
    /// <returns></returns>
    IEnumerator MoveToTarget()
    {
        Bee self = Owner as Bee;

        // 距離をどれだけ縮めるか。
        Vector3 targetVec = self.AttackTarget.CacheTrans.position - Owner.CacheTrans.position;
        // The flight is capped at QueenRange: a target 10 away with QueenRange 6 gives 6, and a
        // target 4 away gives 4.
        float maxRange = Mathf.Min(targetVec.magnitude, self.BeeParam.QueenRange);

        // MoveDir is normalized, so each frame's step equals QueenSpeed; with a speed of 0.5 and a
        // range of 6 the flight takes 12 frames.
        Vector3 addVec = self.QueenBee.MoveDir * self.BeeParam.QueenSpeed;
        float magunitude = addVec.magnitude;

        // クイーンが動く。
        Vector3 targetPos = self.QueenBee.MoveDir * (maxRange) + Owner.CacheTrans.position;       // addvecを足すと移動を無限ループするときがあった。
        // The flight starts from the bee's position, not from where the queen currently is.
        Vector3 orgPos = self.CacheTrans.position;

        // Detaching the queen lets it move without following the bee's transform.
        self.QueenBee.CacheTrans.parent = null;

        float range = 0.0f;

        Vector3[] beePath = new Vector3[2];
        // y comes from this two-point path at the same t, running from QueenHeight at the start to
        // 1 at the end.
        beePath[0] = new Vector3(0.0f, self.BeeParam.QueenHeight, 0.0f);
        beePath[1] = Vector3.one;

        // A range of zero skips the loop, and the queen goes straight to the pause.
        while (range < maxRange)
        {

            range += magunitude;

            if (range >= maxRange)
            {
                // Clamping makes the last frame use t = 1, so the queen ends exactly on targetPos.
                range = maxRange;
            }

            float t = range / maxRange;

            self.QueenBee.CacheTrans.position = Vector3.Lerp(orgPos, targetPos, t);

            // y座標に山の動きを足す。
            self.QueenBee.CacheTrans.SetY(iTween.PointOnPath(beePath, t).y);
     
            // One step per frame.
            yield return null;
        }


        m_SubState = SUB_STATE.WAIT_DAMAGE;
    }



    IEnumerator WaitMomant(System.Action onComplete)
    {
        // Fixed half-second pause before the return flight.
        yield return new WaitForSeconds(0.5f);
        onComplete();
    }


    /// <summary>
    /// ハチが元いた場所に戻ってくる。
    /// </summary>
    /// <returns></returns>
    IEnumerator CameBackHome()
    {
        Bee self = Owner as Bee;

        // 元の場所に戻る
        Vector3 targetVec = Owner.CacheTrans.position - self.QueenBee.CacheTrans.position;
        float maxRange = targetVec.magnitude;

        // The step is the whole distance times QueenSpeed, so the return always takes about 1 /
        // QueenSpeed frames whatever the distance: a speed of 0.25 gives 4 frames. The -1 does not
        // change the magnitude.
        Vector3 addVec = targetVec * self.BeeParam.QueenSpeed * -1;
        float magunitude = addVec.magnitude;

        // クイーンが動く。
        Vector3 targetPos = self.CacheTrans.position;      
        // The return starts from wherever the queen is now.
        Vector3 orgPos = self.QueenBee.CacheTrans.position;

        float range = 0.0f;

        Vector3[] beePath = new Vector3[2];
        beePath[0] = Vector3.one;
        // The outbound path reversed, so y goes from 1 back up to QueenHeight.
        beePath[1] = new Vector3(0.0f, self.BeeParam.QueenHeight, 0.0f);

        while (range < maxRange)
        {
            range += magunitude;

            // Unlike the flight out, t is not clamped here; Vector3.Lerp clamps it to 1, so the
            // queen still ends on the bee's position.
            float t = range / maxRange;

            self.QueenBee.CacheTrans.position = Vector3.Lerp(orgPos, targetPos, t);

            // y座標に山の動きを足す。
            self.QueenBee.CacheTrans.SetY(iTween.PointOnPath(beePath, t).y);

            yield return null;
        }

        // 位置を元に戻す。
        self.QueenBee.CacheTrans.parent = Owner.CacheTrans;

        // Update picks up FINAL on the next frame and finishes the turn.
        m_SubState = SUB_STATE.FINAL;
    }

};
