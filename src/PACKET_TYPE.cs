using UnityEngine;

public enum PACKET_TYPE
{
    /// <summary>
    /// The only negative member, kept apart from the sequential range that starts at NONE = 0.
    /// </summary>
    ERROR_CONNECT_FAILED = -1,
    /// <summary>
    /// Members after NONE take implicit values in declaration order, for example REGISTER is 1, ACK
    /// is 2 and INIT is 3. Inserting, removing or reordering any member shifts the number of every
    /// later member, so anything that stores or sends these numbers must be changed in step; add
    /// new types directly above HEARTBEAT instead. The quoted strings in trailing comments are
    /// separate from the numeric values.
    /// </summary>
    NONE = 0,           // no action
    REGISTER,           // "register"
    ACK,                // "ack"
    INIT,               // "init"
    BATTLE_CHANGE,      // "bc"
    CHARACTER_STATE,    // "s"
    FINISH_TURN,        // "fin".
    PLAYER_SELECT,      // "pl"
    CHARACTER_POSITION, // "ch"
    CONTINUE,           // "cn"
    RETIRE,             // "ret"
    ULTIMATE_SKILL_START,// "ult"
    ULTIMATE_SKILL_END, // "ule"
    SLING_SKILL_START,
    SLING_SKILL_SHOOT,
    SLING_SKILL_END,
    PLAYER_CHANGE,   // "p". // プレイヤー交代通知
    PLAYER_RUBBER_STATE, // "rs" // プレイヤーの発射ゴム状態通知
    PLAYER_STOP,                // "p_stop" // プレイヤーの停止
    PLAYER_ADD_COOP_POINTS, // プレイヤーの受け手ポイント加算
    /// <summary>
    /// PacketModelType binds a model class to this packet type; members without the attribute have
    /// no model bound through it.
    /// </summary>
    [PacketModelType(typeof(Coop_Model_SlimeCharge))]
    SLIME_CHARGE,   // "slm_c"
    [PacketModelType(typeof(Coop_Model_SlimeAttack))]
    SLIME_ATTACK,   // "slm_a"
    [PacketModelType(typeof(Coop_Model_MimicCharge))]
    MIMIC_CHARGE,   // "mimic_c"
    [PacketModelType(typeof(Coop_Model_MimicAttack))]
    MIMIC_ATTACK,   // "mimic_a"
    [PacketModelType(typeof(Coop_Model_MimicClose))]
    MIMIC_CLOSE,    // "mimic_cls"
    BULL_SKILL_ATTACK,  // "bull_skil"
    PLANT_SKILL_ATTACK, // "plent_skill"
    UNDEAD_KNIGHT_ATTACK, // ""beg"
    UNDEAD_KNIGHT_CHARGE, // ""uk_cha"
    MUSHROOM_JUMP_ATTACK,      // "ms_j" 	きのこのジャンプアタック
    MUSHROOM_SCATTER_ATTACK,   // "ms_scr" 	きのこの拡散アタック
    MUSHROOM_EXPLOSION_ATTACK, // "ms_e" 	きのこの爆発アタック
    FROG_JUMP_ATTACK,
    FROG_BUBBLE_ATTACK,
    FROG_TONGUE_ATTACK_WARNING,	// カエルの舌攻撃警告
    FROG_STICKY_ATTACK,
    FROG_NEXT_TURN,
    DAMAGE_BY_ATTACK_NUMBER,
    DAMAGE_BY_ATTACK_POWER,
    PERCENT_DAMAGE,              //	"pcntdmg": 割合ダメージ
    GIMMICK_DAMAGE,              //	"gmkdmg": ギミックダメージ
    GIMMICK_KILL,                //	"gmkkil": ギミック死亡
    RECOVER,                     // "rcvr" : HP回復
    DIRECT_DAMAGE,				 // "dir_dmg" : 直接ダメージ
    SYNC_TRANSFORM,				 // "sync": 相対位置同期
    PLAYER_START_ATTACK,         //	"p_start_atk": プレイヤー単体攻撃開始
    PLAYER_START_COMBOLINK,      //	"p_start_clnk": 発射連携開始
    PLAYER_START_RUNNING_REBOUND,//	"p_start_rnr": 走行跳ね返り開始
    PLAYER_START_KNOCK_BACK_REBOUND, //	"p_start_kbr": ノックバック跳ね返り開始

    SYNC_STATUS,                 // ステータス状態の同期

    SYNC_POINT,
    ALL_SLING_SKILL_BEGIN, // オールスキールの準備開始コマンド
    ALL_SLING_SKILL_END,   // オールスキールの終了コマンド

    // 黒竜コマンド
    MINI_DRAGON_CHARGE_MOVE,    // 黒竜の溜め移動
    MINI_DRAGON_CHARGE_ATTACK,  // 黒竜の溜め攻撃
    MINI_DRAGON_TAIL_ATTACK,    // 黒竜の追撃

    // ゴーレムコマンド
    GOLEM_CHARGE_MOVE,          // ゴーレムの溜め移動
    GOLEM_CHARGE_ATTACK,        // ゴーレムの溜め攻撃
    GOLEM_SMASH_WAIT,           // ゴーレムのスマッシュ待機
    GOLEM_DESTRUCTION_LEVEL,    // ゴーレムの破壊レベル
    
    // ドラゴンコマンド
    DRAGON_FIRE_BALL,           // ドラゴンのファイアボール
    DRAGON_METEOR,              // ドラゴンのメテオ
    DRAGON_TAIL_ATTACK,         // ドラゴンの追撃
    // デビルスコマンド
    POSION,
    EMOTION,

    // 戒律の樹コマンド
    PLANT_SPIT_UP, // "plant_spitup"

    PLAYER_ADD_SKILL_POINTS, // スキル値を加算
    PLAYER_ADD_COMBO_COUNT, // コンボ数を加算
    PLAYER_CHANGE_MOVE, // プレイヤーが移動に切り替えた


    // 飛行ドラゴン専用
    DRAGON_FLYING_DOWN,//加速ドラゴンがフィールド中央に降りてきた　

    // バリスタコマンド
    [PacketModelType(typeof(BallistaBumpPacket))]
    BALLISTA_BUMP,   //"bbump"	バリスタのバンプ移動
    /// <summary>
    /// Ballista members bind their own packet classes, each one named on its own member.
    /// </summary>
    [PacketModelType(typeof(BallistaStrongShotPacket))]
    BALLISTA_STRONG_SHOT,        // "bstshot" バリスタの貫通攻撃
    [PacketModelType(typeof(BallistaMachineGunPacket))]
    BALLISTA_MACHINE_GUN,        // "bmchgn"
    [PacketModelType(typeof(BallistaMachineGunReloadPacket))]
    BALLISTA_MACHINE_GUN_RELOAD,        // "mcg_rrl"
    [PacketModelType(typeof(BallistaMachineGunShootPacket))]
    BALLISTA_MACHINE_GUN_SHOOT,        // "mcg_sht"
    [PacketModelType(typeof(BallistaMachineGunShootProjectilePacket))]
    BALLISTA_MACHINE_GUN_SHOOT_PROJECTILE,        // "mcg_prj"

    DARK_LIGHT_DEMON_ENERGY_BALL,   // "enb"
    DARK_LIGHT_DEMON_STUN_BALL,     // "stun"
    DARK_LIGHT_DEMON_SCATTER,       // "scatter"ヘルゲート散弾攻撃 
    DARK_LIGHT_DEMON_LIGHTNING,     // "lightning"ライトニングセントリー攻撃
    DARK_LIGHT_DEMON_EXHAUST,       // "exhaust"エグドレスト攻撃

    //プレイヤー攻撃の攻撃方向ごとのヘッダー
    LINEAR_SLING_SKILL_SHOOT,        // "shoot_lim" 
    
    // 黒狼コマンド
    [PacketModelType(typeof(Coop_Model_WolfCharge))]
    WOLF_CHARGE,   // "blfwof_c"
    [PacketModelType(typeof(Coop_Model_WolfBite))]
    WOLF_BITE,   // "blfwof_b"
    [PacketModelType(typeof(Coop_Model_WolfBiteWait))]
    WOLF_BITE_WAIT,   // "blfwof_bw"
    [PacketModelType(typeof(Coop_Model_WolfBiteMove))]
    WOLF_BITE_MOVE,   // "blfwof_bm"
    [PacketModelType(typeof(Coop_Model_WolfSoulScatter))]
    WOLF_SOUL_SCATTER,   // "blfwof_ss"
    [PacketModelType(typeof(Coop_Model_PlayerWeaponTrans))]
    WEAPON_TRANS, // weapon_trans
    
    // UK2 コマンド
    BAT_MOVE, // 移動
    BAT_ATTACK, // 攻撃
    BAT_SP_ATTACK, // 3Hit攻撃
    BAT_SONIC_ATTACK, // ソニック

    // ミノタウロスⅡ　コマンド
    MINOTAUR_MOVE, // 移動
    MINOTAUR_ATTACK, // 攻撃
    MINOTAUR_CHARGE_ATTACK, // チャージ攻撃
    MINOTAUR_GUARD_LEVEL, // 魔力倍率
    MINOTAUR_DARK_ATTACK, // 総攻撃
    MINOTAUR_GUARD, // 二択
    MINOTAUR_RAGE, // 激昂

    //! ドライアード
    DRYARD_MOVE,          // 移動
    DRYARD_ATTACK,        // 攻撃
    DRYARD_RECALL,        // 子機回収
    DRYARD_RANGE_ATTACK,  // 子機攻撃(ランダム)
    DRYARD_STRAIGHT_ATTACK, // 子機攻撃(自身の方向指定)

    //! クイーン
    QUEEN_CHARGE, // チャージ
    QUEEN_ATTACK, // 攻撃
    QUEEN_SPREAD_POISON, // 猛毒攻撃
    QUEEN_SUMMON, // 召喚

    //! モール
    MOLE_MOVE, // 移動
    MOLE_SCRATCH_ATTACK, // 引っかき攻撃
    MOLE_GRAVE_ATTACK, // 墓地攻撃
    MOLE_CHANGE_COLLISION, // 当たり判定切り替え

    //! ドラゴン
    DRAGON_FLUTTER, //羽ばたき
    DRAGON_ROAR, //咆哮
    DRAGON_BOMB, //爆撃
    DRAGON_SUMMON, //召喚
    DRAGON_NEXT_TURN, //ターンエンド

    //! コカトリス
    COCKATRICE_MOVE, //移動
    COCKATRICE_PECK, //ついばみ
    COCKATRICE_KICK, //踏みつけ
    COCKATRICE_TAIL, //尻尾
    COCKATRICE_PETRIFY_WAIT, //石化予約
    COCKATRICE_PETRIFY_BREATH, //石化予告
    PETRIFIED, // 石化
    STUN, // スタン
    REVIVE_RESERVAION, // 蘇生予約

    [PacketModelType(typeof(Coop_Model_ReduceStatus))]
    REDUCE_STATUS, // ステータス減少

    //! USER専用ギミック
    [PacketModelType(typeof(Coop_Model_Frozen))]
    FROZEN, // 凍結
    [PacketModelType(typeof(Coop_Model_ClearFrozen))]
    CLEAR_FROZEN,  // 凍結クリア

    [PacketModelType(typeof(Coop_Model_CountDownDeath))]
    COUNT_DOWN_DEATH, // 死のカウントダウン
    [PacketModelType(typeof(Coop_Model_SkillBarrier))]
    SKILL_BARRIER, // スキルダメージ耐性

    //! アンデッド・リーパー専用ギミック
    [PacketModelType(typeof(Coop_Model_UndeadReaperCountDownDeath))]
    UNDEAD_SKELETON_REAPER_COUNT_DOWN_DEATH, // 魂収奪
    [PacketModelType(typeof(Coop_Model_UndeadReaperCountDownDeathCharge))]
    UNDEAD_SKELETON_REAPER_COUNT_DOWN_DEATH_CHARGE, // 魂収奪　再クールタイム
    [PacketModelType(typeof(Coop_Model_UndeadReaperSkillBarrier))]
    UNDEAD_SKELETON_REAPER_SKILL_BARRIER, // アストラルシールド

    SHIELD, // シールド
    HIT_EFFECT, // ヒットエフェクト

    //! アイアン・ジャイアントⅡ コマンド
    IRON_GIANT_SWORD,
    IRON_GIANT_MAGIC,
    IRON_GIANT_BEAM,
    IRON_GIANT_CHARGE,
    IRON_GIANT_DISCHARGE,

    //! ジャイアント・ビーⅡ コマンド
    GIANT_BIT_MAGIC,
    GIANT_BIT_CHARGE,
    GIANT_BIT_DISCHARGE,

    PLAYER_START_LINKSKILL, // リンクスキル開始
    BOMB_COUNTDOWN,     // 臨時爆弾のカウントダウン
    BOMB_EXPLOSION,     // 臨時爆弾の爆発処理 

    /// <summary>
    /// HEARTBEAT is pinned at 1000, so appending members above never changes its value. C# accepts
    /// duplicate enum values without an error, so the sequential block above must stay below 1000,
    /// or a member would silently equal HEARTBEAT.
    /// </summary>
    HEARTBEAT = 1000, //生存確認用
}
