/*
 * Defines a crab monster that carries two configurable actions, charge and attack, for its states
 * to play. It also fixes its knock-back weight, camera distance and model path. Its AI component
 * is attached on demand. Its attack sends a damage operation built from the first attack power,
 * together with a hit effect, to the target.
 */
using UnityEngine;

public class Crab : Monster, ICharacterDamageHandler
{
    [SerializeField]
    private CharacterActionBase m_ChargeAction;

    [SerializeField]
    private CharacterActionBase m_AttackAction;

    public CharacterActionBase chargeAction { get { return m_ChargeAction; } }

    public CharacterActionBase attackAction { get { return m_AttackAction; } }

    public override float KnockBackWeight
    {
        get { return (float)2.0; }
    }

    public override float CameraDistance
    {
        get { return 12.0f; }
    }

    public override string GetModelPath( CHARA_TYPE char_type )
    {
        return "monster_Crab";
    }

    public MimicSEParameter SEParam
    {
        get { return (MimicSEParameter)monster_separameter; }
    }

    #region ICharacter 

    public override ICharacterAI AddAI()
    {
        // Reuses an existing CrabAI, so repeated calls do not add a second component.
        CrabAI ai = GetComponent<CrabAI>();
        if (ai != null) return ai;
        return gameObject.AddComponent<CrabAI>();
    }

    public override BattleCharacterStats GetStats()
    {
        BattleCharacterStats stats = base.GetStats();

        return stats;
    }

   
    public void OnCharacterDamage( CharacterBase target, int damage, AttackAttributes attackAttributes, CharacterBase attacker = null, DAMAGE_FLAGS flags = DAMAGE_FLAGS.NONE )
    {
    }

    public void ExecuteAttackOperation(CharacterBase target)
    {
        // Uses attack power index 0 and the fixed arguments 3.0 and 0.8. The hit effect goes in
        // the same operator call.
        DirectDamageOperation operation =
            CreateDamageOperation(
                target,
                Parameter.GetAttackPower(0),
                null,
                3.0f,
                0.8f);

        HitEffectOperation hitEffectOperation = Effect.CreateHitEffectParameter();

        target.Operator.ExecuteOperations(
            operation,
            hitEffectOperation);
    }    

    #endregion
}
