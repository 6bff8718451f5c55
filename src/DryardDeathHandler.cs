/*
 * When the Dryard dies, deals damage of 100 times slimeparameter.GetMaxHP() to each living
 * character returned by Enemies, without showing damage numbers.
 */
using UnityEngine;
using System.Linq;

public class DryardDeathHandler : MonoBehaviour, ICharacterDeathHandler
{
    Dryard Owner;

    public void OnCharacterDie (CharacterBase _owner)
    {
        var attack = new AttackInfo{ Attack = Owner.slimeparameter.GetMaxHP() * 100f };
        var alives = StageObjectUtils.Alive(StageObjectUtils.Enemies(StageObjectManager.I.Characters)).ToArray();
        foreach (var alive in alives)
        {
            var damageOpr = _owner.CreateDamageOperation(alive, attack,
                    DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE | DAMAGE_FLAGS.DONT_SHOW_DAMAGE,
                    0f, 0f, null);
            alive.Operator.ExecuteOperations(damageOpr);
        }
    }

    void Awake()
    {
        // OnCharacterDie reads Owner, so Awake must run before any death.
        Owner = GetComponent<Dryard>();
    }
}
