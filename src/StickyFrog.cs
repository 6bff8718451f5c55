/*
 * Defines the sticky variant of the frog. It reuses Frog's logic and re-exposes its parameters,
 * animation, effect and sound through typed properties. It always loads the monster_StickyFrog
 * model and, after base initialization, picks up the Frog_StickyScatter component used by the gel
 * attack. It also supplies its own AI component and an extended table of attack indices.
 */
using UnityEngine;

public class StickyFrog : Frog
{
    public StickyFrog() : base() { }

    /// <summary>
    /// SEパラメータ
    /// </summary>
    public new FrogSEParameter SEParam { get { return (FrogSEParameter)monster_separameter; } }

    public new FrogParameter Parameter { get { return base.Parameter; } }

    public new Logic_Frog_Animation Animation { get { return base.Animation;} }

    public new Logic_Frog_Effect Effect { get { return base.Effect; } }

    public new Logic_Frog_Sound Sound { get { return base.Sound; } }

    public override string GetModelPath(CHARA_TYPE char_type) {
        // Every character type, listed or not, gets the same model path.
        switch (char_type)
        {
            case CHARA_TYPE.STICKY_FROG:
                return "monster_StickyFrog";
        }
        return "monster_StickyFrog";
    }

    /// <summary>
    /// 空にしておくことで初期化の仕方を変更する
    /// </summary>
    public override string AnimatorControllerPath { get { return null; } }

    public Frog_StickyScatter StickyScatter { get; private set; }

    protected override void Init(CharacterParameter param)
    {
        base.Init(param);
        // Read after base.Init, so it is null until then, and null if no Frog_StickyScatter is
        // attached.
        StickyScatter = GetComponent<Frog_StickyScatter>();
    }

    public override ICharacterAI AddAI()
    {
        // Reuses an existing StickyFrogAI, so repeated calls do not add a second one.
        var ai = GetComponent<StickyFrogAI>();
        if (ai != null)
        {
            return ai;
        }
        return gameObject.AddComponent<StickyFrogAI>();
    }

    static public class ATTACK_NUMBERS_EX
    {
        /// <summary>
        /// ジャンプ攻撃
        /// </summary>
        public const int JUMP_ATTACK = 0;

        /// <summary>
        /// シャボン攻撃
        /// </summary>
        public const int BUBBLE_ATTACK = 1;
        /// <summary>
        /// The rate entries come in groups: LOW at 5–9 and HIGH at 14–18 each cover sleep, jump,
        /// bubble, tongue and gel, while LOW_NO_PL at 10–13 and HIGH_NO_PL at 19–22 leave out jump.
        /// </summary>
        public const int SLEEP = 2;
        public const int TONGUE_ATTACK = 3;
        public const int ELEMENT_RATE = 4;
        public const int LOW_SLEEP_RATE = 5;
        public const int LOW_JUMP_RATE = 6;
        public const int LOW_BUBBLE_RATE = 7;
        public const int LOW_TONGUE_RATE = 8;
        public const int LOW_GEL_RATE = 9;
        public const int LOW_NO_PL_SLEEP_RATE = 10;
        public const int LOW_NO_PL_BUBBLE_RATE = 11;
        public const int LOW_NO_PL_TONGUE_RATE = 12;
        public const int LOW_NO_PL_GEL_RATE = 13;
        public const int HIGH_SLEEP_RATE = 14;
        public const int HIGH_JUMP_RATE = 15;
        public const int HIGH_BUBBLE_RATE = 16;
        public const int HIGH_TONGUE_RATE = 17;
        public const int HIGH_GEL_RATE = 18;
        public const int HIGH_NO_PL_SLEEP_RATE = 19;
        public const int HIGH_NO_PL_BUBBLE_RATE = 20;
        public const int HIGH_NO_PL_TONGUE_RATE = 21;
        public const int HIGH_NO_PL_GEL_RATE = 22;
        /// <summary>
        /// ICE数値用
        /// 撃ち続けるターン数
        /// </summary>
        public const int GEL_REST_TURN = 23;

        /// <summary>
        /// ゼリーのスピード割合
        /// 100%=通常
        /// </summary>
        public const int GEL_SPEED_RATE = 24;
    }

    /// <summary>
    /// Points the base class at index 4 of this table for the element rate.
    /// </summary>
    protected override int ElementRateIndex { get { return ATTACK_NUMBERS_EX.ELEMENT_RATE; } }
};
