/*
 * Only when RegenerationEnabled is set does each turn start add RegenerationPoint skill points to
 * the Player on the same object and play its effect.
 */
using UnityEngine;

// ターン開始時にスキルポイントを自動で回復する.
public class SkillPointRegenerator : MonoBehaviour, ITurnStartHandler
{
    public bool RegenerationEnabled;
    public float RegenerationPoint;

    private Player _owner;

    public void OnTurnStart()
    {
        if (RegenerationEnabled)
        {
            _owner.Status.AddSkillPoint(RegenerationPoint);
            _owner.Effect.PlayPassiveSkillEffect(PASSIVE_EFFECT_TYPE.SP_REGENE, true);
        }
    }

    private void Awake()
    {
        _owner = GetComponent<Player>();
    }
}
