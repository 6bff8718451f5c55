/*
 * Bomb is a monster that ticks down a counter and can blow up. Init reads the counter from its
 * parameters, BombCountState lowers it, and BombExplosionOperations sets isExplosion, which
 * BombDieState reads to decide whether dying damages the area. Both fields carry RestoreField
 * keys, so their values are saved and restored with the character. The nested ATTACK_NUMBERS
 * constants are the parameter indexes that every Bomb class passes to GetParameter, each call
 * giving its own fallback value.
 */
using UnityEngine;


/// <summary>
/// 爆弾モンスター
/// </summary>
[RestorableClass]
public class Bomb : Monster, ICharacterDeathHandler, IRestorationHandler
{
    [RestoreField("bomb_count")]
    public int count;

    // 終了タイプ
    [RestoreField("isExplosion")]
    public bool isExplosion;

    // アニメーションの初期化
    protected override void Init(CharacterParameter param)
    {
        base.Init(param);

        // With the default of 3, the first BombCountState entry lowers it to 2 and shows the
        // "CountDown2" effect.
        count = GetParameter(ATTACK_NUMBERS.COUNTDOWN_NUMBER, 3);
    }

    public override bool CanKnockBack { get { return false; } }
    public override float CameraDistance { get { return 12; } }
    /// <summary>
    /// The model path ignores char_type, so every bomb variant loads the same model.
    /// </summary>
    public override string GetModelPath(CHARA_TYPE char_type)
    {
        return "monster_Bomb";
    }
    public override bool IsObjective { get { return false; } }

    // スキル耐性
    public override int LinkSkillResist { get { return GetParameter(ATTACK_NUMBERS.BRAVE_SKILL_RATE, 100); } }

    /// <summary>
    /// An existing BombAI is returned as is, so calling AddAI again never adds a second one.
    /// </summary>
    public override ICharacterAI AddAI()
    {

        var ai = GetComponent<BombAI>();

        if (ai != null)
        {
            return ai;
        }
        return gameObject.AddComponent<BombAI>();
    }

    /// <summary>
    /// The explicit cast throws InvalidCastException if monster_separameter holds a different
    /// parameter type.
    /// </summary>
    public BombSEParameter SEParam { get { return (BombSEParameter)monster_separameter; } }

    /// <summary>
    /// エフェクト
    /// </summary>
    public new Logic_Bomb_Effect Effect
    {
        get { return (Logic_Bomb_Effect)base.Effect; }
    }

    /// <summary>
    /// サウンド
    /// </summary>
    public new Logic_Bomb_Sound Sound
    {
        get { return (Logic_Bomb_Sound)base.Sound; }
    }



    /// <summary>
    /// Bombの与えるダメージ減少
    /// </summary>
    /// <returns></returns>
    public override BattleCharacterStats GetStats()
    {
        BattleCharacterStats stats = base.GetStats();

        // ステータスからスキル分のプラス倍率を考える
        stats.SkillDmgMultiplier = (100 - GetParameter(ATTACK_NUMBERS.SKILL_RESIST, 99)) / 100f;
        return stats;

    }

    /// <summary>
    /// Indexes into the bomb's parameter list.
    /// </summary>
    public static class ATTACK_NUMBERS
    {
        public const int EXPLOSION_POWER = 0;
        public const int ELEMENT_RATE = 1;
        public const int EXPLOSION_RANGE = 2;
        public const int COUNTDOWN_NUMBER = 3;
        public const int SKILL_RESIST = 4;
        public const int BRAVE_SKILL_RATE = 5;
    }

    public void OnRestored()
    {
    }

    public void OnCharacterDie(CharacterBase owner)
    {

    }


}
