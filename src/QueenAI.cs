/*
 * Chooses the queen's action for a turn and issues exactly one operation call through the owner's
 * operator. It gathers alive, uneaten characters of another player type, and finishes the turn if
 * there are none. The first unpoisoned one closer than 6 units triggers spread poison. Otherwise
 * the lowest-HP one is picked, and a sphere cast toward it decides between summoning and charging
 * along the found path.
 */
using System.Linq;
using UnityEngine;

public class QueenAI : MonoBehaviour, ICharacterAI
{
    private Queen _owner = null;

    #region Commands

    public void Play()
    {
        CharacterBase[] enemies = StageObjectManager.I.NonReserveCharacters
            .Where(c => c.PlayerType != _owner.PlayerType)
            .Where(c => !c.Status.IsEatenByMonster)
            .Alive()
            .ToArray();

        // Returning on an empty roster guarantees that the selection loop below always ends with a
        // non-null target.
        if (enemies == null || enemies.Length <= 0)
        {
            FinishTurn();
            return;
        }

        // 毒撒き
        foreach (CharacterBase enemy in enemies)
        {
            // Enemies already poisoned are skipped and can't trigger the poison branch; the first
            // qualifying enemy wins and Play returns.
            PoisonStatus poison = enemy.ComponentCache.GetComponent<PoisonStatus>(false);

            if (poison != null && poison.IsPoisoned)
            {
                continue;
            }

            if (StageObjectUtils.DistanceFromTarget(_owner, enemy) < 6f)
            {
                _owner.Operator.ExecuteOperations(new QueenSpreadPoisonOperation() { AttackTarget = enemy });
                return;
            }
        }

        // HPが最も小さいターゲットを選ぶ
        CharacterBase selectedTarget = null;

        // The strict greater-than keeps the earliest enemy on ties; with HP values 50, 30, 30 the
        // second enemy is chosen.
        foreach (CharacterBase target in enemies)
        {
            if (null == selectedTarget)
            {
                selectedTarget = target;
            }
            else if (selectedTarget.Status.HP > target.Status.HP)
            {
                selectedTarget = target;
            }
        }

        Vector3 dir = selectedTarget.CacheTrans.position - _owner.CacheTrans.position;
        Vector3 normalizedDir = dir.normalized;
        Sphere rayCastShape = new Sphere(_owner.CacheTrans.position, 2.5f);

        // A sphere of radius 2.5 is swept up to 20 units toward the target, and the hits are
        // reduced to alive, uneaten characters of another player type.
        RaycastHit[] hits = StageObjectUtils.CastToStageObjects(rayCastShape, normalizedDir, 20f);

        CharacterBase[] charasInSphere = hits
            .Where(h => null != h.transform.GetComponent<CharacterBase>())
            .Select(h => h.transform.GetComponent<CharacterBase>())
            .Where(c => c.PlayerType != _owner.PlayerType)
            .Where(c => !c.Status.IsEatenByMonster)
            .Alive()
            .ToArray();

        // 円の中にターゲットが複数いる場合
        if (1 < charasInSphere.Length)
        {
            // 召喚
            _owner.Operator.ExecuteOperations(new QueenSummonOperation() { AttackTarget = selectedTarget });
        }
        else  // 円の中にターゲットがいない場合
        {
            // 近ければ突進、遠ければ召喚の操作をする
            if (StageObjectUtils.DistanceFromTarget(_owner, selectedTarget) < 12f)
            {
                // With two or more swept opponents the queen summons regardless of distance.
                // Otherwise, a target under 12 units away gets a charge to path[1], the entry
                // after index 0; a farther target gets a summon.
                var path = StageObjectUtils.FindPath(_owner, selectedTarget);

                _owner.Operator.ExecuteOperations(new QueenChargeOperation() { TargetPoint = path[1] });
            }
            else  // 離れているので召喚
            {
                _owner.Operator.ExecuteOperations(new QueenSummonOperation() { AttackTarget = selectedTarget });
            }
        }
    }

    void FinishTurn()
    {
        _owner.Operator.ExecuteOperations(new CharacterStateOperation(), new FinishTurnOperation());
    }

    #endregion Commands

    #region Unity

    void Awake()
    {
        // Play and FinishTurn both dereference the cached Queen without a null check, so it must
        // be found here.
        _owner = UnityUtils.GetComponent<Queen>(this, true);
    }

    #endregion Unity
}
