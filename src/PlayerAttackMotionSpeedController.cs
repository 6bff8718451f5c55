/*
 * Speeds up the player's attack animation according to the current combo count, then restores
 * normal speed when the motion ends. The speed is 1 plus 0.1 per combo, capped at ten times.
 */
using UnityEngine;

/// <summary>
/// プレイヤー攻撃モーションの再生速度を制御するクラス
/// </summary>
public class PlayerAttackMotionSpeedController : MonoBehaviour, ICharacterAttackMotionHandler
{
    public const float ANIMATION_SPEED_RATIO = 0.1f; // コンボ数１につき何倍速くするか
    public const float ANIMATION_SPEED_MAX_MULTIPLIER = 10.0f; // 何倍まで早くすることができるか

    Player _owner;

    void Awake()
    {
        _owner = this.GetComponent<Player>(true);
    }

    public void OnCharacterAttackMotionStarting()
    {
        // 現在のコンボ数によって、モーション再生速度を変更
        int comboCount = _owner.ComboCounter.ComboCount;
        // For example, combo 5 gives 1.5 times speed, and combo 95 gives 10.5, which is clamped to
        // 10.
        float speed = comboCount * ANIMATION_SPEED_RATIO + 1.0f;
        _owner.Animation.CacheAnimator.speed = Mathf.Min(speed, ANIMATION_SPEED_MAX_MULTIPLIER);
    }

    public void OnCharacterAttackMotionEnded()
    {
        // 通常のモーション速度に戻しておく
        _owner.Animation.CacheAnimator.speed = 1.0f;
    }
}
