/*
 * Frog tuning: bubble reach and count, the share of bubbles that explode, and the sleep length,
 * healing and bubble HP.
 */
using UnityEngine;

public class FrogParameter : MonsterParameter
{
    /* カエルの吐く泡の仕様 */   
    public float BubbleMaxRange = 7.0f;
    public int BubbleCount = 10;

    /* 爆発する泡になる比率 % */
    public float BombBubblePercent = 50;

    /* 眠る時に必要なターン数 */
    public int SleepTurnCount = 3;

    /* 眠っている時の回復ポイント */
    public int SleepRecoveryPoints = 100;

    /* 眠っている時の泡のHP */
    public int SleepingBubbleMaxHP = 1000;
}
