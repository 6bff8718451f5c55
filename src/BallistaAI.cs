/*
 * Chooses one attack per turn for the owning Ballista from where the surviving friendly characters
 * stand. Play gathers living, non-reserve friends that are not eaten by a monster and sorts them
 * by distance from the ballista. With no targets it ends the turn. Otherwise it bumps the nearest
 * target if close, fires a strong shot at the farthest one if far, and falls back to a machine-gun
 * volley. Awake must run before Play so that _owner is set.
 */
using System;
using System.Linq;
using UnityEngine;

public class BallistaAI : MonoBehaviour, ICharacterAI
{
    private const float bumpThreshold = 6f;
    private const float strongShotThreshold = 11.5f;

    private Ballista _owner;
    private System.Random _random = new System.Random();

    public void Play()
    {
        var targets = StageObjectUtils.Alive(StageObjectUtils.Friends(StageObjectManager.I.NonReserveCharacters))
            .Where(player => !player.Status.IsEatenByMonster)
            .Select(player => new { player, distance = (player.CacheTrans.position - _owner.CacheTrans.position).magnitude })
            .OrderBy(a => a.distance)
            .Select(a => a.player)
            .ToArray();

        // With no one to attack, the state operation is queued together with FinishTurnOperation
        // so the turn still ends.
        if (!targets.Any())
        {
            _owner.Operator.ExecuteOperations(
                new CharacterStateOperation(), new FinishTurnOperation());
            return;
        }

        var first = targets.First();
        var last = targets.Last();
        var delta = first.CacheTrans.position - _owner.CacheTrans.position;
        // The bump check comes first, so a near target wins even when another is past 11.5. For
        // example, nearest 4 gives a bump; nearest 8 and farthest 12 gives a strong shot; nearest
        // 8 and farthest 10 gives the machine gun.
        if (delta.magnitude <= bumpThreshold)
        {
            _owner.Operator.ExecuteOperations(new BallistaBumpOperation
            {
                TargetPoint = first.CacheTrans.position
            });
        }
        else if ((last.CacheTrans.position - _owner.CacheTrans.position).magnitude >= strongShotThreshold)
        {
            _owner.Operator.ExecuteOperations(new BallistaStrongShotOperation
            {
                Target = last
            });
        }
        else
        {
            _owner.Operator.ExecuteOperations(new BallistaMachineGunOperation
            {
                ProjectileProviderType = _random.Next() % 2 != 0 ?
                    typeof(BallistaBarrelProvider) : typeof(BallistaGrenadeProvider),
                RandomSeed = _owner.GetRandomSeed()
            });
        }
    }

    private void Awake()
    {
        _owner = UnityUtils.GetComponent<Ballista>(this, true);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        // A zero Y scale flattens both spheres into circles on the ground around the ballista,
        // showing the bump and strong-shot ranges.
        Gizmos.matrix =
            Matrix4x4.TRS(_owner.CacheTrans.position, _owner.CacheTrans.rotation, new Vector3(1, 0, 1));
        Gizmos.DrawWireSphere(Vector3.zero, bumpThreshold);
        Gizmos.DrawWireSphere(Vector3.zero, strongShotThreshold);
    }
}
