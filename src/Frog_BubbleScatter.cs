/*
 * Decides what each bubble of the frog's scatter attack is and where it leaves from. For each
 * spawn it draws a normal or poison bubble and picks one of three holes for its position and
 * launch direction. It then registers the bubble with the stage.
 */
using System;
using UnityEngine;

public class Frog_BubbleScatter : ChildSprinkler
{
    public Frog Owner { get; private set; }

    public const float BombPercent = 0f;
    public const float PoisonPercent = 34f;

    private static readonly System.Random UnseededRandom = new System.Random();

    protected override GameObject SpawnChild()
    {
        // ランダムシードがセットされていれば機能する
        this.RandomSeed = (this.RandomSeed == null) ? null : (int?)(this.RandomSeed.Value + 1);
        // Bumping the seed before each spawn gives every child a different but reproducible roll;
        // with no seed one shared generator is used, so results are not repeatable.
        var random = this.RandomSeed == null ? UnseededRandom : new System.Random(this.RandomSeed.Value);
        // Only index 1 gives a poison bubble; every other index falls to the default normal
        // bubble.
        var bakuhatsu_gimmick_type = new SystemRandomLottery(random).ChooseIndex(BombPercent, PoisonPercent);
        GimmickResource resource;
        switch (bakuhatsu_gimmick_type)
        {
            default:
                resource = Owner.GetNormalBubbleResource();
                break;
            case 1:
                resource = Owner.GetPoisonBubbleResource();
                break;
        }
        FROG_BUBBLE_HOLE_TYPE hole_type;
        // Next(3) returns 0, 1 or 2, so only hole types with those values are used.
        hole_type = (FROG_BUBBLE_HOLE_TYPE)random.Next(3);
        var pos = Owner.GetHolePosition(hole_type);
        var bubble = (Bubble)GimmickCreator.Create(resource, pos, Owner);
        bubble.Throwable.Up = Owner.GetHoleDirection(hole_type);
        StageObjectManager.I.AddStageObject(bubble);
        return bubble.gameObject;
    }

    /// <summary>
    /// Owner is taken here, so SpawnChild needs Awake to have run; the values below are the tuning
    /// for the bubble shot.
    /// </summary>
    void Awake()
    {
        Owner = GetComponent<Frog>();
        this.ChildRadius = 0.6f;
        this.GridSize = 2;
        this.Randomness = 1f;
        this.MaxRange = 8;

        // お手製で調整した数値
        this.ChildrenPerOneShot = 8;
    }
}
