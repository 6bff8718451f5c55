/*
 * Works like the bubble scatter but spawns only sticky gel. Each gel leaves from one of three
 * holes and is initialized with RestTurn and SpeedRate as they stand when it spawns.
 */
using System;
using UnityEngine;

public class Frog_StickyScatter : ChildSprinkler
{
    public StickyFrog Owner { get; private set; }

    private static readonly System.Random s_sharedRandom = new System.Random();

    /// <summary>
    /// The defaults of 3 turns and 100 are handed to every gel at spawn, so any change must come
    /// before SprinkleChildren to affect that shot.
    /// </summary>
    private int m_restTurn = 3;
    public int RestTurn
    {
        get { return m_restTurn; }
        set { m_restTurn = value; }
    }

    private int m_speedRate = 100;
    public int SpeedRate
    {
        get { return m_speedRate; }
        set {
            m_speedRate = value;
        }
    }

    protected override GameObject SpawnChild()
    {
        // ランダムシードがセットされていれば機能する
        this.RandomSeed = (this.RandomSeed == null) ? null : (int?)(this.RandomSeed.Value + 1);
        var random = this.RandomSeed == null ? s_sharedRandom : new System.Random(this.RandomSeed.Value);
        // 作成は1種類だけ
        var resource = Owner.GetStickyBubbleResource();
        FROG_BUBBLE_HOLE_TYPE hole_type;
        hole_type = (FROG_BUBBLE_HOLE_TYPE) random.Next(3);
        var pos = Owner.GetHolePosition(hole_type);
        var sticky = (SliderSlow)GimmickCreator.Create(resource, pos, Owner);
        sticky.Init(m_restTurn, m_speedRate);
        sticky.Throwable.Up = Owner.GetHoleDirection(hole_type);
        StageObjectManager.I.AddStageObject(sticky);
        return sticky.gameObject;
    }

    private void Awake()
    {
        Owner = GetComponent<StickyFrog>();
        this.ChildRadius = 1.1f;
        this.GridSize = 2;
        this.Randomness = 1f;
        this.MaxRange = 8;

        // お手製で調整した数値
        this.ChildrenPerOneShot = 4;
    }
}
