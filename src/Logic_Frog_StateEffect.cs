/*
 * Maps a state to the frog effect paths played in it. SLEEP_WAIT yields Frog_Sleeping_Moji, NONE
 * and WAIT yield Frog_Idle_Moji, and every other state yields an empty sequence.
 */
using System.Collections.Generic;
using STATE = Logic_Character_State.STATE;

/// <summary>
/// カエルのState毎に決められたエフェクトの再生を行うロジック
/// </summary>
public class Logic_Frog_StateEffect : Logic_Character_StateEffect
{
    /// <summary>
    /// 各ステートで再生されるエフェクトパス
    /// </summary>
    /// <returns>埋め込まれるエフェクトパス</returns>
    /// <param name="state">状態</param>
    public override IEnumerable<string> GetEffectsForState(STATE state)
    {
        switch(state)
        {
            case STATE.SLEEP_WAIT:           yield return Owner.Effect.Parameter.Frog_Sleeping_Moji; break;
            case STATE.NONE:
            case STATE.WAIT:                 yield return Owner.Effect.Parameter.Frog_Idle_Moji; break;
        }
    }
}
