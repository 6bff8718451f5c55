/*
 * At each turn start, every non-reserve player gains point skill points and plays the SP
 * regeneration effect.
 */
using UnityEngine;

// フィールド味方全員に毎ターンSP回復する.
public class FieldFriendsSPRegenerator : MonoBehaviour, ITurnStartHandler
{
    public float point;

    public void OnTurnStart()
    {
        foreach(var chara in StageObjectManager.I.NonReservePlayers) {
            chara.Status.AddSkillPoint(point);
            chara.Effect.PlayPassiveSkillEffect(PASSIVE_EFFECT_TYPE.SP_REGENE, true);
        }
    }
}
