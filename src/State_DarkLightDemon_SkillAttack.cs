/*
 * Runs the dark-light demon's skill attack as sub-states. These are an energy ball fired at the
 * nearest opponent, rod scatters that turn the owner and throw rods, a lightning pass along lines
 * between the rods, and an exhausted pause. Awake adds four scatter components and links both
 * scatter levels to LIGHTNING, so the lines RodScatter records are consumed and cleared by
 * Lightning. While the owner is exhausted, the forced transition reports EXHAUSTED. The lines list
 * is shared by the sub-states and the play-mode gizmo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Guarantees one scatter component on the object. Awake adds four more, and only those four are
/// used.
/// </summary>
[RequireComponent(typeof(DarkLightDemon_LightningRodScatter))]
public class State_DarkLightDemon_SkillAttack : State_Character_SubStateManager<State_DarkLightDemon_SkillAttack.SUB_STATE>
{
    public enum SUB_STATE
    {
        NONE,
        ENERGY_BALL,            // 直線の飛び道具。
        ROD_SCATTER_LEVEL1,
        ROD_SCATTER_LEVEL2,
        LIGHTNING,              // 雷ビームを打つステートにいく。
        EXHAUSTED,
    }

    /// <summary>
    /// Holds the current targets of two thrown rods as the ends of one lightning line.
    /// </summary>
    private class LightningLine
    {
        public Vector3 Point1;
        public Vector3 Point2;

        public LightningLine(Vector3 point1, Vector3 point2)
        {
            Point1 = point1;
            Point2 = point2;
        }
    }

    /// <summary>
    /// RodScatter uses level + 1 of these scatters, so level must stay at 3 or below.
    /// </summary>
    private const int MAX_ROD_SCATTERS = 4;

    // スキル２に使う投擲物の配置に関する調整パラメーター。

    // 散布ごとの回転角度の範囲。
    private const float ROTATION_MIN_ANGLE = 75;
    private const float ROTATION_MAX_ANGLE = 105;

    // 1回のOneShotで投げる棒の本数。
    private const int RODS_PER_ONESHOT = 4;
    
    private const float ROD_RADIUS = 0.5f;
    
    // Owner から棒が出る距離の範囲。
    private const float ROD_MIN_RANGE = 3;
    private const float ROD_MAX_RANGE = 15;
      
    // 棒の投擲角度。
    private const float ROD_CENTRAL_ANGLE = 90;

    /// <summary>
    /// Filled in Awake; index i serves the i-th throw of a RodScatter.
    /// </summary>
    private List<DarkLightDemon_LightningRodScatter> _rodScatters = new List<DarkLightDemon_LightningRodScatter>();
    /// <summary>
    /// Written by RodScatter, read by Lightning and OnDrawGizmos, and cleared after lightning.
    /// </summary>
    private List<LightningLine> _lines = new List<LightningLine>();

    public new DarkLightDemon Owner
    {
        get
        {
            return (DarkLightDemon)base.Owner;
        }
    }

    public DarkLightDemon_EnergyBallShooter EnergyBallShooter
    {
        get;
        private set;
    }

    protected override SUB_STATE GetDefaultTransition()
    {
        return SUB_STATE.NONE;
    }

    /// <summary>
    /// Whenever the owner is exhausted, this reports EXHAUSTED as a forced next sub-state;
    /// otherwise it reports none.
    /// </summary>
    protected override bool TryGetForcedTransition(out SUB_STATE nextState)
    {
        if (Owner.IsExhausted)
        {
            nextState = SUB_STATE.EXHAUSTED;
            return true;
        }

        nextState = SUB_STATE.NONE;
        return false;
    }

    /// <summary>
    /// NONE and any unlisted value return null, so no coroutine runs for them.
    /// </summary>
    protected override IEnumerator OnSubStateEnter(SUB_STATE subState)
    {
        switch (subState)
        {
            case SUB_STATE.ENERGY_BALL:
                return EnergyBall();

            case SUB_STATE.ROD_SCATTER_LEVEL1:
                return RodScatter(level: 1);
                
            case SUB_STATE.ROD_SCATTER_LEVEL2:
                return RodScatter(level: 2);
                
            case SUB_STATE.LIGHTNING:
                return Lightning();
                
            case SUB_STATE.EXHAUSTED:
                return Exhausted();
                
            default:
                return null;
        }
    }

    private void Awake()
    {
        EnergyBallShooter = GetComponent<DarkLightDemon_EnergyBallShooter>();

        // Four scatters with identical settings: 4 rods per throw, radius 0.5, range 3 to 15 and a
        // 90 degree spread.
        for (int i = 0; i < MAX_ROD_SCATTERS; i++)
        {
            var scatter = gameObject.AddComponent<DarkLightDemon_LightningRodScatter>();

            scatter.ChildrenPerOnShot = RODS_PER_ONESHOT;
            scatter.ChildRadius = ROD_RADIUS;
            scatter.MinRange = ROD_MIN_RANGE;
            scatter.MaxRange = ROD_MAX_RANGE;
            scatter.CentralAngle = ROD_CENTRAL_ANGLE;

            _rodScatters.Add(scatter);
        }

        // スキル２がこなされた場合。
        AddTransition(SUB_STATE.ROD_SCATTER_LEVEL1, SUB_STATE.LIGHTNING);
        // After either scatter level, the next sub-state is LIGHTNING, which fires along the lines
        // just recorded.
        AddTransition(SUB_STATE.ROD_SCATTER_LEVEL2, SUB_STATE.LIGHTNING);
    }

    void OnDrawGizmos()
    {
        // Lines are drawn only in play mode.
        if (!Application.isPlaying)
        {
            return;
        }

        Gizmos.color = Color.blue;
        foreach (var line in _lines)
        {
            Gizmos.DrawLine(line.Point1, line.Point2);
        }
    }

    private IEnumerator EnergyBall()
    {
        // With no opponent, the coroutine ends without shooting.
        var target = StageObjectUtils.NearestOpponent(Owner);
        if (target)
        {
            yield return EnergyBallShooter.ShootAt(target.CacheTrans.position);
        }
    }

    private IEnumerator RodScatter(int level)
    {
        // Level 1 throws from 2 scatters and level 2 from 3. The start angle is random, and sign
        // picks which way around the later throws turn.
        int count = level + 1;
        float angle = UnityEngine.Random.value * 360f;
        int sign = UnityEngine.Random.Range(0, 2) * 2 - 1;

        for (int i = 0; i < count; i++)
        {
            // The owner turns to the current angle before each scatter throws.
            yield return Owner.RotateTo(Quaternion.Euler(0f, angle, 0f), 1f);
            yield return _rodScatters[i].ScatterChildren();

            // Pairs every rod with every other rod of the same scatter, in both orders, so 4 rods
            // give 4 × 3 = 12 lines. Rods from different scatters are never joined.
            _lines.AddRange(
                UnityUtils.Components<Throwable>(_rodScatters[i].Children)
                    .SelectMany(a => UnityUtils.Components<Throwable>(_rodScatters[i].Children), (a, b) => new { a, b })
                    .Where(a => a.a != a.b)
                    .Select(a => new LightningLine(a.a.CurrentTarget, a.b.CurrentTarget))
            );

            // Each step turns a further 75 to 105 degrees in the same direction; for example, a
            // start of 10 with sign -1 and a step of 90 gives -80.
            angle += UnityEngine.Random.Range(ROTATION_MIN_ANGLE, ROTATION_MAX_ANGLE) * sign;
        }
    }

    private IEnumerator Lightning()
    {
        foreach (var line in _lines)
        {
            var origin = line.Point1;
            var direction = (line.Point2 - line.Point1).normalized;
            var distance = (line.Point2 - line.Point1).magnitude;

            // Casts only against the StageObject layer, from the first end over the line's full
            // length. RaycastAll returns every hit along the way, not just the first.
            var hits = Physics.RaycastAll(origin, direction, distance, 1 << Layers.GetLayer("StageObject"));
            // Only hits whose collider carries a FRIEND CharacterBase count, so a friend crossed
            // by several lines is damaged once per line.
            var hitPlayers = hits
                .Select(hit => new
                {
                    hit = hit,
                    chara = hit.collider.GetComponent<CharacterBase>(),
                })
                .Where(a => a.chara)
                .Where(a => a.chara.PlayerType == PLAYER_TYPE.FRIEND)
                .Select(a => a.chara);

            foreach (var player in hitPlayers)
            {
                // Each hit deals 1 damage with CHANGE_INTO_DAMAGE_STATE.
                player.Status.Damage(Owner, 1, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE);
            }
        }

        // Only scatters that still have children are cleaned: their rod objects are destroyed and
        // their child lists emptied. Because _lines is cleared inside this loop, it stays filled
        // when no scatter has children.
        var usingScatters = _rodScatters.Where(scatter => scatter.Children.Any());
        foreach (var scatter in usingScatters)
        {
            _lines.Clear();
            foreach (var child in scatter.Children)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
            scatter.Children.Clear();
        }

        // A one second pause ends the sub-state.
        yield return new WaitForSeconds(1f);
    }

    private IEnumerator Exhausted()
    {
        // The exhausted sub-state only waits one second.
        yield return new WaitForSeconds(1f);
    }
}
