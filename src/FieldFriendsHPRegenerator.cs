/*
 * At each turn start, every non-reserve player recovers percent of HP and plays the HP
 * regeneration effect.
 */
using UnityEngine;

// フィールド味方全員に毎ターンHP回復する.
public class FieldFriendsHPRegenerator : MonoBehaviour, ITurnStartHandler
{
    public float percent;

    public void OnTurnStart()
    {
        foreach(var chara in StageObjectManager.I.NonReservePlayers) {
            chara.Status.PercentRecover(percent, true);
            chara.Effect.PlayPassiveSkillEffect(PASSIVE_EFFECT_TYPE.HP_REGENE, true);
        }
    }
}
