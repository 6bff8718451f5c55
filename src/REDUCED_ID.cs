/*
 * Reduction ids start at None -1, so EnemyAttack is 0.
 */
using UnityEngine;

public enum REDUCED_ID
{
    None = -1,
    EnemyAttack,    // アンデッド・リーパーの専用効果
}
