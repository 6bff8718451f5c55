/*
 * Howl state that freezes the wolf and runs a timed coroutine. The coroutine plays the howl
 * animation and sound, then the effect, then scatters six souls around the wolf. It finishes the
 * turn through the operator. Update drives the sequence through _subState, and OnExit undoes the
 * freeze and stops the howl animation.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class State_Wolf_Howl : State<CharacterBase>
{
    [SerializeField]
    private SUB_STATE _subState = SUB_STATE.NONE;

    private enum SUB_STATE
    {
        NONE,
        HOWL_START,
        HOWLING,
        END
    }

    /// <summary>
    /// ownerƒLƒƒƒXƒg—p“I‚ÈŠÖ”
    /// ownerª1‚Å‚·
    /// </summary>
    public Wolf Owner { get { return (Wolf)base.Owner; } }

    /// <summary>
    /// “ü‚Á‚½‚Æ‚«‚Ìˆ—
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();

        Owner.FreezeRigidbody();

        _subState = SUB_STATE.HOWL_START;
    }

    /// <summary>
    /// XV
    /// </summary>
    void Update()
    {
        // Each state is left before its action runs. HOWL_START becomes HOWLING before
        // StartCoroutine, so the coroutine starts once. END becomes NONE before EndHowl, so the
        // finish operations are queued once.
        switch (_subState)
        {
            case SUB_STATE.HOWL_START:
                _subState = SUB_STATE.HOWLING;
                StartCoroutine(StartHowling());
                break;
            case SUB_STATE.HOWLING:
                break;
            case SUB_STATE.END:
                _subState = SUB_STATE.NONE;
                EndHowl();
                break;
        }
    }

    /// <summary>
    /// state‚ğ”²‚¯‚é‚Æ‚«‚Ìˆ—
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();

        Owner.UnfreezeRigidbody();

        Owner.Animation.StopHowl();
    }

    private IEnumerator StartHowling()
    {
        Owner.Animation.PlayHowl();

        Owner.Sound.HowlSE();

        // The effect and souls wait 1.4665 seconds after the howl starts; the state then waits
        // another 1.2 seconds before ending.
        yield return new WaitForSeconds(1.4665f);

        Owner.HowlEffect.Play();

        // souls
        var points = Owner.GetRandomPoints(6, 1f);
        // The points come from Wolf.GetRandomPoints(6, 1f), so fewer than six souls are scattered
        // when fewer grid points qualify.
        Owner.Operator.ExecuteOperations(
            new WolfSoulScatterOperation() { TargetPoints = points.ToArray() }
        );

        yield return new WaitForSeconds(1.2f);
        // Update picks this up on a later frame and calls EndHowl.
        _subState = SUB_STATE.END;
    }

    private void EndHowl()
    {
        // This queues a CharacterStateOperation with no State set, then FinishTurnOperation, which
        // ends this wolf's turn.
        Owner.Operator.ExecuteOperations(
            new CharacterStateOperation(),
            new FinishTurnOperation()
        );
    }
}
