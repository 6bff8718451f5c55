public enum WeaponAttackEffectID
{
    /// <summary>
    /// None is -1, so a default-initialized value is Dash, not None.
    /// </summary>
    None = -1,
    

    // Common Root ... 0

    Dash = 0,           // 攻撃開始時の吹っ飛び
    RunningTrail,       // 走行中のトレイル
    RunningDust,        // 走行中の土煙
    WeaponTrail,        // 攻撃中・軌跡
    BladeHit,           // 剣・ヒット（汎用）
    BladeHitMoji,       // 剣・ヒット文字（汎用）
    BladeHit1st_1,      // 剣・1撃目・ヒット
    BladeHitMoji1st_1,  // 剣・1撃目・ヒット文字
    BladeHit2nd_1,      // 剣・2撃目・ヒット
    BladeHitMoji2nd_1,  // 剣・2撃目・ヒット文字
    BladeHit2nd_2,      // 剣・2撃目・ヒット２
    BladeHitMoji2nd_2,  // 剣・2撃目・ヒット２文字
    BladeHit3rd_1,      // 剣・3撃目・ヒット
    BladeHitMoji3rd_1,  // 剣・3撃目・ヒット文字
    BladeHit4th_1,      // 剣・4撃目・ヒット
    BladeHitMoji4th_1,  // 剣・4撃目・ヒット文字
    BladeHit5th_1,      // 剣・5撃目・ヒット
    BladeHitMoji5th_1,  // 剣・5撃目・ヒット文字
    BladeHit5th_2,      // 剣・5撃目・ヒット２
    BladeHitMoji5th_2,  // 剣・5撃目・ヒット２文字
    BladeHit6th_1,      // 剣・6撃目・ヒット
    BladeHitMoji6th_1,  // 剣・6撃目・ヒット文字
    BladeHit7th_1,      // 剣・7撃目・ヒット
    BladeHitMoji7th_1,  // 剣・7撃目・ヒット文字
    BladeHit7th_2,      // 剣・7撃目・ヒット
    BladeHitMoji7th_2,  // 剣・7撃目・ヒット文字
    BladeHit7th_3,      // 剣・7撃目・ヒット
    BladeHitMoji7th_3,  // 剣・7撃目・ヒット文字
    BladeHit7th_4,      // 剣・7撃目・ヒット
    BladeHitMoji7th_4,  // 剣・7撃目・ヒット文字
    BladeAttackLevel1,  // 剣・攻撃レベル1
    BladeAttackLevel2,  // 剣・攻撃レベル2
    BladeAttackLevel3,  // 剣・攻撃レベル3
    LanceHit,           // ランス・ヒット
    LanceHit2,          // ランス・ヒット２
    LanceCharge,        // ランス・溜め攻撃
    LanceTrailLevel1,   // ランス・攻撃中の軌跡（レベル１）
    LanceTrailLevel2,   // ランス・攻撃中の軌跡（レベル２）
    LanceTrailLevel3,   // ランス・攻撃中の軌跡（レベル３）
    RodHit,             // ロッド・ヒット
    RodHitMoji,         // ロッド・ヒット文字
    RodAttackLevel1,    // ロッド・攻撃レベル1
    RodAttackLevel2,    // ロッド・攻撃レベル2
    RodAttackLevel3,    // ロッド・攻撃レベル3
    GloveHit,           // グローブ・ヒット
    GloveHitMoji,       // グローブ・ヒット文字
    GloveAttackLevel1,  // グローブ・攻撃レベル1
    GloveAttackLevel2,  // グローブ・攻撃レベル2
    GloveAttackLevel3,  // グローブ・攻撃レベル3
    HammerAttackLevel1, // ハンマー・攻撃レベル1
    HammerAttackLevel2, // ハンマー・攻撃レベル2
    HammerAttackLevel3, // ハンマー・攻撃レベル3
    HammerAttackSecondHit,
    HammerHit,          // ハンマー・ヒット
    HammerHitMoji,      // ハンマー・ヒット文字
    WallRebound,
    ComboLink_Floor,    // コンボリンク・地面接触
    ComboLink_Hand,     // コンボリンク・手接触

    /// <summary>
    /// Each element has S, M and L hits in that order, followed by one resistance entry per element
    /// in the same element order.
    /// </summary>
    Fire_Hit_S,         // 火・ヒット（小）
    Fire_Hit_M,         // 火・ヒット（中）
    Fire_Hit_L,         // 火・ヒット（大）
    Ice_Hit_S,          // 氷・ヒット（小）
    Ice_Hit_M,          // 氷・ヒット（中）
    Ice_Hit_L,          // 氷・ヒット（大）
    Thunder_Hit_S,      // 雷・ヒット（小）
    Thunder_Hit_M,      // 雷・ヒット（中）
    Thunder_Hit_L,      // 雷・ヒット（大）
    Wind_Hit_S,         // 風・ヒット（小）
    Wind_Hit_M,         // 風・ヒット（中）
    Wind_Hit_L,         // 風・ヒット（大）
    Shine_Hit_S,        // 光・ヒット（小）
    Shine_Hit_M,        // 光・ヒット（中）
    Shine_Hit_L,        // 光・ヒット（大）
    Dark_Hit_S,         // 闇・ヒット（小）
    Dark_Hit_M,         // 闇・ヒット（中）
    Dark_Hit_L,         // 闇・ヒット（大）
    Fire_Regist,        // 火・耐性
    Ice_Regist,         // 氷・耐性
    Thunder_Regist,     // 雷・耐性
    Wind_Regist,        // 風・耐性
    Shine_Regist,       // 光・耐性
    Dark_Regist,        // 闇・耐性
}
