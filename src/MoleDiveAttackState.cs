/*
 * Plays the mole's emergence attack. On entry it collects two lists from the circle area: live
 * friends, including the mole itself, and all other live, active characters. The second list is
 * knocked back with no damage, and the effect plays 0.2 seconds later. When the DIVE_ATTACK
 * animation reaches half its length, DealDamage hits the friends list, and the mole surfaces,
 * returns to WAIT and ends the turn.
 */
using UnityEngine;
using System.Linq;

public class MoleDiveAttackState : StateWithSession
{
    private const float KNOCK_BACK_SPEED = 2f;
    private const float KNOCK_BACK_DURATION = 1f;
    public Mole Owner
    {
        get { return (Mole)base.Owner; }
    }

    public override void OnEnter()
    {
        // Both lists are taken before any animation or knockback, so later movement does not
        // change who is affected.
        CharacterBase[] targets = GetTargets();
        CharacterBase[] hitTargets = GetCharacters();
        Owner.DiveTurnCount = 0;
        Owner.Animation.PlayDiveAttack();
        // No damage argument is passed, so this applies only a knockback of speed 2 for 1 second.
        Owner.PlayShockWave(hitTargets, KNOCK_BACK_SPEED, KNOCK_BACK_DURATION);
        UnityUtils.InvokeAfterSeconds(this, 0.2f,
            () => Owner.Effect.PlayDiveAttackEffect(Owner.CacheTrans.position));

        // Damage and surfacing happen when the DIVE_ATTACK tag reaches 50 percent.
        var coroutine = UnityUtils.WaitUntil(this, () =>
        {
            var info = Owner.Animation.AnimatorStateInfo;
            return info.tagHash == AnimatorHashes.GetHash("DIVE_ATTACK") &&
                info.normalizedTime >= 0.5f;
        });

        AIUtil.InvokeAfterCoroutine(this, () =>
        {
            DealDamage(targets);
            Owner.Animation.StopDiveAttack();
            Owner.Animation.StopMove();
            Owner.Dive = false;
            Owner.StartOrStopDive();
            Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
            Owner.Operator.ExecuteOperations(new FinishTurnOperation());
        }, coroutine);
    }

    public override void OnExit()
    {
        Owner.Animation.StopMove();
        Owner.Animation.StopDiveAttack();
        Owner.Animation.StopDive();
    }

    private void DealDamage(CharacterBase[] targets)
    {
        // ダメージについての情報を作っておく。
        var genericAttackInfo = new AttackInfo()
        {
            Attack = Owner.Parameter.AttackPowers
                         .ElementAtOrDefault(Mole.ATTACK_NUMBERS.DIVE_ATTACK),
        };
        // The attribute damage uses only the first entry of attributes, so the mole needs at least
        // one.
        var attributeAttackInfo = new AttackInfo()
        {
            Attack = Owner.GetElementAttackPower(Mole.ATTACK_NUMBERS.DIVE_ATTACK),
            Attributes = Owner.attributes[0]
        };

        // すべてのターゲットにダメージを与える
        foreach (CharacterBase target in targets)
        {
            // Each target gets the plain and the attribute attack together, with flags for the
            // damage state and no counter, plus a hit effect and an attribute effect.
            var damage = Owner.CreateDamageOperation(target,
                genericAttackInfo, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE |
                                   DAMAGE_FLAGS.DISABLE_COUNTER, 0f, 0f,
                                   attributeAttackInfo);
            var attrEffectOperation = Owner.Effect.CreateHitEffectParameter();
            target.Operator.ExecuteOperations(damage, attrEffectOperation);
            Owner.PlayAttrEffect(new AttackInfo[] { genericAttackInfo, attributeAttackInfo }, target);
        }
    }

    #region 渡した味方以外のキャラクターを配列に入れて返す。
    private CharacterBase[] GetCharacters()
    {
        // Every active object in the circle except the mole is kept, whatever its side, and then
        // filtered to live characters.
        GameObject[] _characters = AIUtil.StageObjectsIntersectsWith(Owner._circleArea).GameObjects()
            .Where(go => go.activeInHierarchy).Where(go => go != Owner.gameObject).ToArray();
        return StageObjectUtils.Alive(_characters.Components<CharacterBase>()).ToArray();
    }
    #endregion
    #region 自分を含むモンスター陣を配列に入れて返す。
    private CharacterBase[] GetTargets()
    {
        // Unlike GetCharacters, this does not exclude the mole itself. It keeps live characters
        // that StageObjectUtils.Friends accepts.
        GameObject[] _targets = AIUtil.StageObjectsIntersectsWith(Owner._circleArea).GameObjects()
            .Where(go => go.activeInHierarchy).ToArray();
        return StageObjectUtils.Friends(StageObjectUtils.Alive(_targets.Components<CharacterBase>())).ToArray();
    }
    #endregion
}
