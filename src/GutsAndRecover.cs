/*
 * When its character takes damage with the DONT_DIE flag, queues a heal of survive_rate of max HP.
 */
using UnityEngine;

public class GutsAndRecover : MonoBehaviour , ICharacterDamageHandler
{
    private CharacterBase Owner;
    public float survive_rate;

    /// <summary>
    /// Example: MaxHP 800 at rate 0.25 heals 200.
    /// </summary>
    private int RecoveryHP { get { return Mathf.RoundToInt(Owner.Status.MaxHP * survive_rate); } }

    public void OnCharacterDamage(CharacterBase target, int damage , AttackAttributes attackAttributes,  CharacterBase attacker = null, DAMAGE_FLAGS flags = DAMAGE_FLAGS.NONE)
    {
        // Other flags may also be set; only the DONT_DIE bit is tested.
        bool done = (flags & (DAMAGE_FLAGS.DONT_DIE)) == (DAMAGE_FLAGS.DONT_DIE);

        if(done)
        {
            Owner.Operator.ExecuteOperations(Owner.CreateRecoverOperation(RecoveryHP));
        }
    }

    void Awake()
    {
        Owner = this.GetComponent<CharacterBase>();
    }

    public void SetSurviveRate( float rate )
    {
        // Only raises the rate, capped at 1; a lower value or one above 1 is ignored.
        if ( rate > survive_rate && rate <= 1 )
        {
            this.survive_rate = rate;    
        }
    }
}
