/*
 * Runs the Dryard's summoning move. OnEnter starts the recall animation and a magic effect, waits
 * 2.5 s, then waits again until the RECALL-tagged clip is at least half done. At that point it
 * starts the camera dolly and creates the summons. Create finds or makes the speed-counter group
 * for flower slimes and spawns one SlimeFlower per entry of slimePosition, adding each to that
 * group and to the stage. One second after the spawns, the magic effect stops, the owner returns
 * to WAIT and the turn ends.
 */
using System.Linq;
using UnityEngine;

public class DryardRecallState : State<CharacterBase>
{
    /// <summary>
    /// Each entry yields one slime. An empty array spawns none, but the turn still ends after 1 s.
    /// </summary>
    public Vector3[] slimePosition;

    public Dryard Owner { get { return (Dryard)base.Owner; } }

    public override void OnEnter()
    {
        Owner.Animation.PlayRecall();
        Owner.Effect.PlayMagic();

        UnityUtils.InvokeAfterSeconds(
            this,
            2.5f,
            () =>
            {
                // This wait only starts after the 2.5 s delay, so the clip's progress is checked
                // from then on.
                YieldInstruction yieldInstruction = UnityUtils.WaitUntil(
                    this,
                   () =>
                   {
                       var animStateInfo = Owner.Animation.AnimatorStateInfo;
                       return animStateInfo.tagHash == AnimatorHashes.GetHash("RECALL")
                           && animStateInfo.normalizedTime >= 0.5f;
                   });
                AIUtil.InvokeAfterCoroutine(
                    this,
                    () =>
                    {
                        Owner.CameraController.StartDolly();
                        Create();
                    },
                    yieldInstruction);
            });
    }

    private void Create()
    {
        string flowerslime_groupId = SlimeFlower.GetGroupId(CHARA_TYPE.SLIME_FLOWER);
        // When the manager already has a group with the flower-slime id, the new slimes join it.
        var group = StageObjectManager.I.Groups.FirstOrDefault(g => g.GroupId == flowerslime_groupId);
        if (group == null)
        {
            group = new SpeedCounter.Group(flowerslime_groupId);
        }

        CreateFlowerSlime(slimePosition, group);
    }

    private void CreateFlowerSlime(Vector3[] slimeposition, SpeedCounter.Group group)
    {
        foreach (var pos in slimeposition)
        {
            var position = pos;

            var slime = SlimeFlower.CreateDynamically(
                                    Owner.slimeparameter,
                                    position,
                                    Quaternion.identity);


            //目的地がレアだったらスライムも一定の確率でなる。
            var slimeflower = slime as SlimeFlower;
            // The summons become flowers only while the owner is in its flower state. Their ATB is
            // SlimeNormalATB times SlimeFlowerATBRate, rounded: for example, 10 × 1.25 = 12.5,
            // which Mathf.RoundToInt rounds to the even 12.
            if (Owner.IsFlower)
            {
                slimeflower.IsFlower = true;
                slimeflower.FlowerRate = Owner.SlimeFlowerRate();
                slimeflower.Parameter.Atb = Mathf.RoundToInt(Owner.SlimeNormalATB * Owner.SlimeFlowerATBRate());
            }

            // The slime joins the turn-order group before it is registered on the stage.
            group.AddMember(slime.SpeedCounter);
            StageObjectManager.I.AddStageObject(slime);

            Owner.Effect.PlayRecallEffect(slime.CacheTrans.position);

            // Each slime turns, over 1 s, toward the opponent nearest the Dryard, not the one
            // nearest itself.
            var target = StageObjectUtils.NearestOpponent(Owner);
            AIUtil.LookAtTarget(slime, target, duration: 1f);
        }

        // The sound plays once for the whole batch, after every slime exists.
        Owner.Sound.RecallSE();
        UnityUtils.InvokeAfterSeconds(
            this,
            1f,
            () =>
            {
                Owner.Effect.StopMagic();
                Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
                Owner.Operator.ExecuteOperations(new FinishTurnOperation());
            });
    }

    public override void OnExit()
    {
        Owner.Animation.StopRecall();
    }
}
