/*
 * Asset naming a gimmick type and its number within the stage; box gimmick stats extend it.
 */
using UnityEngine;

public class GimmickTypeParameter : ScriptableObject
{
    /* ギミック種類 */
    public GIMMICK_TYPE GimmickType;

    /* ステージの中での通し番号 */
    public int VariationNo;
}
