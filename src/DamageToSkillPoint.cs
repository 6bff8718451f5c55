/*
 * Converts damage taken into skill points for its Player, with an SP effect.
 */
using UnityEngine;

public class DamageToSkillPoint : MonoBehaviour, ICharacterDamageHandler
{
    /// <summary>
    /// Starts at 0 and only grows through AddConvertRate. Example: adding 0.1 twice gives 0.2, and
    /// 150 damage then yields floor(30) = 30 SP.
    /// </summary>
    float convertRate;

    Player owner;

    void Awake()
    {
        owner = GetComponent<Player>();
    }

    public void OnCharacterDamage(CharacterBase target, int damage, AttackAttributes attackAttributes, CharacterBase attacker = null, DAMAGE_FLAGS flags = DAMAGE_FLAGS.NONE)
    {
        var totalSp = Mathf.FloorToInt(damage * convertRate);
        owner.Status.AddSkillPoint(totalSp);
        owner.Effect.PlayPassiveSkillEffect(PASSIVE_EFFECT_TYPE.SP_REGENE, owner);
    }
    
    public void AddConvertRate(float addrate)
    {
        convertRate = convertRate + addrate;
    }
}
