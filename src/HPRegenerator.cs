/*
 * At turn start, heals its own character by RegenerationPercent and plays the HP effect when
 * enabled.
 */
using UnityEngine;

// 自陣キャラクターにターン終了時に自動でHP回復する.
public class HPRegenerator : MonoBehaviour, ITurnStartHandler
{
    public bool RegenerationEnabled;
    public float RegenerationPercent;

    /// <summary>
    /// Set in Awake from the CharacterBase on the same GameObject.
    /// </summary>
    private CharacterBase _owner;

    public void OnTurnStart()
    {
        if (RegenerationEnabled)
        {
            _owner.Status.PercentRecover(RegenerationPercent, true);
            _owner.Effect.PlayPassiveSkillEffect(PASSIVE_EFFECT_TYPE.HP_REGENE, true);
        }
    }

    private void Awake()
    {
        _owner = GetComponent<CharacterBase>();
    }
}
