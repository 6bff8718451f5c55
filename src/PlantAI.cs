/*
 * Chooses the plant's action each turn. If it already holds an eaten target, it issues the skill
 * attack with that target. Otherwise it collects live characters inside FanArea, filtered by
 * Friends(), drops any that are already eaten or inactive, and takes the nearest. inRange is set
 * when that target lies within MAX_VINE_RANGE. The operation is issued even when no target is
 * found.
 */
using UnityEngine;
using System;
using System.Linq;
using Random = UnityEngine.Random;

public class PlantAI : MonoBehaviour, ICharacterAI
{
    private Plant _owner;

    public void Play()
    {
        if (_owner.Status.EatingTarget)
        {
            _owner.Operator.ExecuteOperations(new PlantSkillAttackOperation { NearestTarget = _owner.Status.EatingTarget });
        }
        else
        {
            var targets = AIUtil.StageObjectsIntersectsWith(_owner.FanArea)
                .GameObjects()
                .Components<CharacterBase>()
                .Alive()
                .Friends();

            var target = targets.Where(chara => !chara.Status.IsEatenByMonster)
                .Where(chara => chara.gameObject.activeSelf)
                .OrderByDistanceFrom(_owner.CacheTrans.position)
                .FirstOrDefault();

            var inRange = false;
            
            // A null target leaves inRange false, so the operation then carries a null target and
            // no range.
            if (target && _owner.IsCharacterInRange(target, _owner.Animation.MAX_VINE_RANGE))
            {
                inRange = true;
            }

            _owner.Operator.ExecuteOperations(new PlantSkillAttackOperation { NearestTarget = target, InRange = inRange });
        }
    }

    private void Awake()
    {
        // _owner is set here and read in Play, so Awake must run before Play.
        _owner = this.GetComponent<Plant>(true);
    }
}
