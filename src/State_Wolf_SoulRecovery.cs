/*
 * Soul-recovery state that freezes the wolf and plays the howl animation. After a fixed delay it
 * starts the recovery effect and the cure sound, then finishes the turn. Like the howl state,
 * Update steps _subState from START through RECOVERY to END, and the single coroutine sets END
 * when it is done. MoveToAndRecovery tweens a WolfSoul to the wolf and, when the tween completes,
 * adds the soul's HP to the wolf and removes the soul.
 */
using System.Collections;
using UnityEngine;

public class State_Wolf_SoulRecovery : State<CharacterBase>
{
    [SerializeField]
    private SUB_STATE _subState = SUB_STATE.NONE;

    [SerializeField]
    private float SOUL_MOVE_SPEED = 20f;

    private enum SUB_STATE
    {
        NONE,
        START,
        RECOVERY,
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
        // Here the freeze runs before base.OnEnter, and in OnExit the unfreeze runs before
        // base.OnExit, which is the reverse of the howl state's order.
        Owner.FreezeRigidbody();

        base.OnEnter();

        _subState = SUB_STATE.START;
    }

    /// <summary>
    /// XV
    /// </summary>
    void Update()
    {
        switch (_subState)
        {
            // START becomes RECOVERY before the coroutine starts, so a second frame cannot launch
            // it again.
            case SUB_STATE.START:
                _subState = SUB_STATE.RECOVERY;
                StartCoroutine(
                    StartRecovery()
                );
                break;
            case SUB_STATE.RECOVERY:
                break;
            case SUB_STATE.END:
                _subState = SUB_STATE.NONE;
                EndRecovery();
                break;
        }
    }

    /// <summary>
    /// state‚ğ”²‚¯‚é‚Æ‚«‚Ìˆ—
    /// </summary>
    public override void OnExit()
    {
        Owner.UnfreezeRigidbody();

        Owner.Animation.StopHowl();
        base.OnExit();
    }

    private IEnumerator StartRecovery()
    {
        //‰ÊƒtƒŒ[ƒ€—p‚Ì‘Ò‹@ŠÔ
        Owner.Animation.PlayHowl();

        // The effect and sound wait 2.933 seconds after the howl animation begins.
        yield return new WaitForSeconds(2.933f);

        //ˆêŠ‡‰ñ•œ‚Æ‚Ì‚È‚°‚É‘à‚Ì‹zŽûŽž‚ÉVFX

        Owner.Effect.BeginRecovery();

        Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Cure);

        _subState = SUB_STATE.END;
    }

    private void EndRecovery()
    {
        // Same turn ending as the howl state: a CharacterStateOperation with no State set, then
        // FinishTurnOperation.
        Owner.Operator.ExecuteOperations(
            new CharacterStateOperation(),
            new FinishTurnOperation()
        );
    }

    /// <summary>
    /// ‘i«‚Ìˆø‚«–¾‚ÆAAffect‚Ì”­“®
    /// </summary>
    /// <param name="wolfSoul"></param>
    /// <param name="duration"></param>
    void MoveToAndRecovery(WolfSoul wolfSoul, out float duration)
    {
        // The tween time is the distance over SOUL_MOVE_SPEED, so a soul 10 units away with the
        // default speed of 20 takes 0.5 seconds; that time is returned through the out parameter.
        var distance = (Owner.CacheTrans.position - wolfSoul.CacheTrans.position).magnitude;
        duration = distance / SOUL_MOVE_SPEED;

        Hashtable hash = new Hashtable();
        // The target is the wolf's position at the moment of this call, so the tween does not
        // follow the wolf if it moves later.
        hash["position"] = Owner.CacheTrans.position;
        hash["time"] = duration;
        hash["easetype"] = iTween.EaseType.linear;
        hash["oncompleteparams"] = wolfSoul;
        // The completion callback gets the soul through oncompleteparams. It adds the soul's HP
        // straight onto the wolf's HP, removes the soul from the stage, and plays the recovery
        // effect and cure sound.
        hash["oncomplete"] = (System.Action<WolfSoul>)((target) =>
        {
            //‘i«‚É‰ñ•œ—Ê‚ª‚ ‚éê‡Aˆø‚«–¾‚ÉAffect‚ğ‚Â•t‚¯‚é
            Owner.Status.HP += target.HP;

            StageObjectUtils.Remove(target);

            //‘i«‚©‚ç”­¶‚·‚éVFX
            Owner.Effect.BeginRecovery();

            Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Cure);
        });

        iTween.MoveTo(wolfSoul.gameObject, hash);
    }
}
