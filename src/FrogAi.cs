/*
 * Chooses one action per turn for a frog and wraps each choice in an operation that the owner's
 * operator executes. Play checks, in order: a sleep in progress, a tongue attack owed from the
 * previous turn's warning, and a forced bubble attack when no scattered bubbles remain. Otherwise
 * it draws from a weighted lottery whose table depends on whether HP is at most half and whether
 * an opponent exists. The _warning flag links a warning turn to the next turn's tongue attack and
 * is saved under a restore key, with OnRestored redrawing the fan. Each operation writes its data
 * into the matching state component before switching the owner's state.
 */
using UnityEngine;
using System.Linq;
using System;

[RestorableClass]
public class FrogAI : MonoBehaviour, ICharacterAI, IRestorationHandler
{
    /// <summary>
    /// Cached in Awake; Play and OnRestored expect it to be set.
    /// </summary>
    Frog _owner;

    /// <summary>
    /// True from a tongue warning until Play issues the tongue attack on its next call.
    /// </summary>
    [RestoreField("frog_warning")]
    bool _warning;

    public void OnRestored() {
        // Only the flag is restored, so the warning fan is shown again here to match it.
        if (_warning) {
            _owner.ShowTongueWarning();
        }
    }

    public void Play()
    {
        var state = this.GetComponent<FrogSleepState>(true);

        // A non-null remaining-turn count means a sleep is in progress, and that takes priority
        // over every other action.
        if (state.RemainingTurns != null)
        {
            _owner.Operator.ExecuteOperations(new CharacterStateOperation { State = Logic_Character_State.STATE.FROG_SLEEP });
            return;
        }

        // The flag is cleared before the attack is issued, so each warning leads to exactly one
        // tongue attack.
        if (_warning)
        {
            _warning = false;
            _owner.Operator.ExecuteOperations(new CharacterStateOperation { State = Logic_Character_State.STATE.FROG_TONGUE_ATTACK });
            return;
        }

        // With no bubbles out, a bubble attack is forced, carrying the current scatter points
        // copied into an array.
        if (!_owner.BubbleScatter.Children.Any()) {
            _owner.Operator.ExecuteOperations(
                new FrogBubbleAttackOperation {
                    RandomSeed = _owner.GetRandomSeed(),
                    points = _owner.BubbleScatter.Points.ToArray()
                }
            );

            return;
        }


        var lottery = new UnityRandomLottery();
        // target can be null when no opponent is found; Unity's bool conversion treats a null or
        // destroyed object as false.
        var target = StageObjectUtils.NearestOpponent(_owner);

        // Exactly half HP (0.5) already uses the low-HP tables.
        if (_owner.Status.NormalizedHP <= 0.5f)
        {
            if (target)
            {
                // Weights 20, 40, 5 and 35 pick among the four cases below; only the tables that
                // have a target include the jump attack.
                switch (lottery.ChooseIndex(20, 40, 5, 35))
                {
                    //行動なし
                    case 0:
                        _owner.Operator.ExecuteOperations(new CharacterStateOperation { State = Logic_Character_State.STATE.FROG_SLEEP });
                        break;

                    //ジャンプ攻撃
                    case 1:
                        _owner.Operator.ExecuteOperations(new FrogJumpAttackOperation { Target = target });
                        break;

                    //泡攻撃
                    case 2:
                        _owner.Operator.ExecuteOperations(new FrogBubbleAttackOperation { 
                            RandomSeed = _owner.GetRandomSeed(),
                            points = _owner.BubbleScatter.Points.ToArray()
                        });
                        break;

                    //舌攻撃
                    case 3:
                        // Random.Range with int arguments excludes the maximum, so Rotation is a
                        // whole number from 0 to 359.
                        _owner.Operator.ExecuteOperations(new FrogTongueAttackWarningOperation { Rotation = UnityEngine.Random.Range(0, 360) });
                        _warning = true;
                        break;
                }
                return;
            } else {
                // Without a target, the low-HP table drops the jump attack and weighs sleep,
                // bubble and tongue at 50, 30 and 20.
                switch (lottery.ChooseIndex(50, 30, 20))
                {
                    //行動なし
                    case 0:
                        _owner.Operator.ExecuteOperations(new CharacterStateOperation { State = Logic_Character_State.STATE.FROG_SLEEP });
                        break;

                    //泡攻撃
                    case 1:
                        _owner.Operator.ExecuteOperations(new FrogBubbleAttackOperation { 
                            RandomSeed = _owner.GetRandomSeed(),
                            points = _owner.BubbleScatter.Points.ToArray()
                        });
                        break;

                    //舌攻撃
                    case 2:
                        _owner.Operator.ExecuteOperations(new FrogTongueAttackWarningOperation { Rotation = UnityEngine.Random.Range(0, 360) });
                        _warning = true;
                        break;
                }
                return;
            }
            
        } else if (target) {
            // Above half HP with a target there is no sleep option: jump 60, bubble 20, tongue 20.
            switch (lottery.ChooseIndex(60, 20, 20))
            {
                //ジャンプ攻撃
                case 0:
                    _owner.Operator.ExecuteOperations(new FrogJumpAttackOperation { Target = target });
                    break;

                //泡攻撃
                case 1:
                    _owner.Operator.ExecuteOperations(new FrogBubbleAttackOperation { 
                        RandomSeed = _owner.GetRandomSeed(),
                        points = _owner.BubbleScatter.Points.ToArray()
                    });
                    break;

                //舌攻撃
                case 2:
                    _owner.Operator.ExecuteOperations(new FrogTongueAttackWarningOperation { Rotation = UnityEngine.Random.Range(0, 360) });
                    _warning = true;
                    break;
            }

            return;

        } else {

            // Above half HP without a target only bubble and tongue remain, at even odds.
            switch (lottery.ChooseIndex(50, 50))
            {
                //泡攻撃
                case 0:
                    _owner.Operator.ExecuteOperations(new FrogBubbleAttackOperation
                    {
                        RandomSeed = _owner.GetRandomSeed(),
                        points = _owner.BubbleScatter.Points.ToArray()
                    });
                    break;

                //舌攻撃
                case 1:
                    _owner.Operator.ExecuteOperations(new FrogTongueAttackWarningOperation { Rotation = UnityEngine.Random.Range(0, 360) });
                    _warning = true;
                    break;
            }

            return;
        }

    }

    protected void Awake()
    {
        _owner = this.GetComponent<Frog>(true);
    }
}

public class FrogJumpAttackOperation : Operation
{
    public CharacterBase Target;

    public override void Execute(Operator opr)
    {
        var owner = (Frog)((CharacterOperator)opr).Owner;
        var jump_attack = owner.GetComponent<FrogJumpAttackState>();
        // The target is stored on the state component before the state change.
        jump_attack.Target = Target;
        owner.State.Change(Logic_Character_State.STATE.FROG_JUMP_ATTACK, true);
    }
}

public class FrogBubbleAttackOperation : Operation
{
    public int RandomSeed;
    public Vector3[] points;

    public override void Execute(Operator opr)
    {
        var owner = (Frog)((CharacterOperator)opr).Owner;
        var bubble_attack = owner.GetComponent<FrogBubbleAttackState>();
        bubble_attack.RandomSeed = RandomSeed;
        // Writes the points chosen when the action was decided back onto the scatter, then starts
        // the bubble state.
        owner.BubbleScatter.Points = points;
        owner.State.Change(Logic_Character_State.STATE.FROG_BUBBLE_ATTACK, true);
    }
}

public class FrogTongueAttackWarningOperation : Operation
{
    public float Rotation;

    public override void Execute(Operator opr)
    {
        var owner = (Frog)((CharacterOperator)opr).Owner;
        var tongue_attack = owner.GetComponent<FrogTongueAttackWarningState>();
        tongue_attack.Rotation = Rotation;
        owner.State.Change(Logic_Character_State.STATE.FROG_TONGUE_ATTACK_WARNING, true);
    }
}

/// <summary>
/// Requires the owner to be a StickyFrog; the cast throws for any other character.
/// </summary>
public class FrogStickyAttackOperation : Operation
{
    public int RandomSeed;
    public Vector3[] points;
    public int restTurn;
    public int speedRate;

    public override void Execute(Operator opr)
    {
        var owner = (StickyFrog)((CharacterOperator)opr).Owner;
        var sticky_attack = owner.GetComponent<FrogStickyAttackState>();
        sticky_attack.RandomSeed = RandomSeed;
        owner.StickyScatter.Points = points;
        owner.StickyScatter.RestTurn = restTurn;
        owner.StickyScatter.SpeedRate = speedRate;
        owner.State.Change(Logic_Character_State.STATE.FROG_STICKY_ATTACK, true);
    }
}

public class FrogNextTurnOperation : Operation
{
    public override void Execute(Operator opr)
    {
        var owner = (StickyFrog)((CharacterOperator)opr).Owner;
        // Collects this StickyFrog's live SliderSlow gimmicks and shortens each one by a single
        // turn.
        var sliders = StageObjectManager.I.Gimmicks.Where(g => g is SliderSlow && g.Owner != null && g.Owner == owner).Alive().Cast<SliderSlow>();
        foreach (var slider in sliders)
        {
            slider.AddTurn(-1);
        }
    }
}
