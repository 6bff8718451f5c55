/*
 * Holds one character's parameters: its CHARA_TYPE, display and key names, stats, HP ring scale
 * and range. It also resolves the battle prefab for that type. The stats sit in private serialized
 * fields, so Unity can fill them from a saved asset. Code writes them through set-only properties
 * and reads them through virtual Get methods, so a subclass can change what the getters report
 * without changing what is stored. Prefab loading runs from GetPrefab through the static
 * GetPrefabPath into CharaTypeExtensions.GeneratePath, which checks the shared _prefabPaths table
 * before deriving a Monster folder path from the type's name, and then hands the path to
 * Resources.Load.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// キャラクターのパラメータ
/// </summary>
public class CharacterParameter : DataClassBase
{
    /// <summary>
    /// キャラクタータイプ
    /// 
    /// Note:
    /// データベースから取得してくるデータに割り当てるFixedId(=N)を
    /// CharaType.Instance[N].charaTypeに割り当てる。
    /// </summary>
    public CHARA_TYPE CharaType;

    /// <summary>
    /// キャラクター名
    /// </summary>
    public string PlayerCharacterName = "";

    /// <summary>
    /// キャラクター名Key
    /// </summary>
    public string NameKeyString = "";

    /// <summary>
    /// 最大体力
    /// </summary>
    [SerializeField]
    private int _MaxHP = 0;

    /// <summary>
    /// 魔法攻撃力
    /// </summary>
    [SerializeField]
    private int _Atb = 0;

    /// <summary>
    /// 体力リングのScale
    /// </summary>
    public Vector3 HpRingScale = new Vector3(1.5f, 1, 1.5f);

    /// <summary>
    /// 撃破条件なしの討伐可能範囲
    /// </summary>
    public float Range = 10.0f;

    /// <summary>
    /// 魔法防御力
    /// </summary>
    [SerializeField]
    private int _Defense = 100;

    //キャラ情報からPrefabの場所を特定するための辞書
    private static Dictionary<CHARA_TYPE, string> _prefabPaths = new Dictionary<CHARA_TYPE, string>
    {
        {CHARA_TYPE.PLAYER, "Prefabs/Battle/Player/Player"},
        {CHARA_TYPE.ENEMY, "Prefabs/Battle/Monster/Human/Human"},
        {CHARA_TYPE.BULL, "Prefabs/Battle/Monster/Bull/Bull"},
        {CHARA_TYPE.SLIME, "Prefabs/Battle/Monster/Slime/Slime"},
        {CHARA_TYPE.UNDEAD_KNIGHT, "Prefabs/Battle/Monster/UndeadKnight/UndeadKnight"},
        {CHARA_TYPE.GOLEM, "Prefabs/Battle/Monster/Golem/Golem"},
        {CHARA_TYPE.MINI_DRAGON, "Prefabs/Battle/Monster/MiniDragon/MiniDragon"},
        {CHARA_TYPE.MUSHROOM, "Prefabs/Battle/Monster/Mushroom/Mushroom"},
        {CHARA_TYPE.DRAGON, "Prefabs/Battle/Monster/Dragon/Dragon"},
        {CHARA_TYPE.PLANT, "Prefabs/Battle/Monster/Plant/Plant"},
        {CHARA_TYPE.FROG, "Prefabs/Battle/Monster/Frog/Frog"},
        {CHARA_TYPE.BEE, "Prefabs/Battle/Monster/Bee/Bee"},
        {CHARA_TYPE.DARK_LIGHT_DEMON, "Prefabs/Battle/Monster/DarkLightDemon/DarkLightDemon"},
        {CHARA_TYPE.KING_SLIME, "Prefabs/Battle/Monster/Slime/KingSlime"},
        {CHARA_TYPE.GOLD_SLIME, "Prefabs/Battle/Monster/Slime/GoldSlime"},
        {CHARA_TYPE.POISON_SLIME, "Prefabs/Battle/Monster/Slime/PoisonSlime"},
        {CHARA_TYPE.YELLOW_SLIME, "Prefabs/Battle/Monster/Slime/YellowSlime"},
        {CHARA_TYPE.ORANGE_SLIME, "Prefabs/Battle/Monster/Slime/OrangeSlime"},
        {CHARA_TYPE.RED_SLIME, "Prefabs/Battle/Monster/Slime/RedSlime"},
        {CHARA_TYPE.SILVER_SLIME, "Prefabs/Battle/Monster/Slime/SilverSlime"},
        {CHARA_TYPE.HORNLESS_BULL, "Prefabs/Battle/Monster/Bull/HornlessBull"},
        {CHARA_TYPE.KING_POISON_SLIME, "Prefabs/Battle/Monster/Slime/KingPoisonSlime"},
        {CHARA_TYPE.SLIVER_UNDEAD_KNIGHT, "Prefabs/Battle/Monster/UndeadKnight/SilverUndeadKnight"},
        {CHARA_TYPE.GOLD_UNDEAD_KNIGHT, "Prefabs/Battle/Monster/UndeadKnight/GoldUndeadKnight"},
        {CHARA_TYPE.COPPER_UNDEAD_KNIGHT, "Prefabs/Battle/Monster/UndeadKnight/CopperUndeadKnight"},
        {CHARA_TYPE.POISON_PLANT, "Prefabs/Battle/Monster/Plant/PoisonPlant"},
        {CHARA_TYPE.STONE_PLANT, "Prefabs/Battle/Monster/Plant/StonePlant"},
        {CHARA_TYPE.KING_GOLD_SLIME, "Prefabs/Battle/Monster/Slime/KingGoldSlime"},
        {CHARA_TYPE.KING_SILVER_SLIME, "Prefabs/Battle/Monster/Slime/KingSilverSlime"},
        {CHARA_TYPE.BALLISTA, "Prefabs/Battle/Monster/Ballista/Ballista"},
        {CHARA_TYPE.MIMIC, "Prefabs/Battle/Monster/Mimic/Mimic"},
        {CHARA_TYPE.CHERRY_SLIME, "Prefabs/Battle/Monster/Slime/CherrySlime"},
        {CHARA_TYPE.KING_CHERRY_SLIME, "Prefabs/Battle/Monster/Slime/KingCherrySlime"},
        {CHARA_TYPE.TANUKI_SLIME, "Prefabs/Battle/Monster/Slime/TanukiSlime"},
        {CHARA_TYPE.CHERRY_PLANT, "Prefabs/Battle/Monster/Plant/CherryPlant"},
        {CHARA_TYPE.MINI_DRAGON_BLUE, "Prefabs/Battle/Monster/MiniDragon/MiniDragonBlue"},
        {CHARA_TYPE.MINI_DRAGON_GREEN, "Prefabs/Battle/Monster/MiniDragon/MiniDragonGreen"},
        {CHARA_TYPE.MINI_DRAGON_YELLOW, "Prefabs/Battle/Monster/MiniDragon/MiniDragonYellow"},
        {CHARA_TYPE.MINI_DRAGON_DARK, "Prefabs/Battle/Monster/MiniDragon/MiniDragonDark"},
        {CHARA_TYPE.KING_MINI_DRAGON, "Prefabs/Battle/Monster/MiniDragon/KingMiniDragon"},
        {CHARA_TYPE.KING_MINI_DRAGON_BLUE, "Prefabs/Battle/Monster/MiniDragon/KingMiniDragonBlue"},
        {CHARA_TYPE.KING_MINI_DRAGON_GREEN, "Prefabs/Battle/Monster/MiniDragon/KingMiniDragonGreen"},
        {CHARA_TYPE.KING_MINI_DRAGON_YELLOW, "Prefabs/Battle/Monster/MiniDragon/KingMiniDragonYellow"},
        {CHARA_TYPE.KING_MINI_DRAGON_DARK, "Prefabs/Battle/Monster/MiniDragon/KingMiniDragonDark"},
        {CHARA_TYPE.WOLF_BLUE, "Prefabs/Battle/Monster/Wolf/Wolf"},
        {CHARA_TYPE.WOLF_GRAY, "Prefabs/Battle/Monster/Wolf/Wolf"},
        {CHARA_TYPE.BULL_FIRE, "Prefabs/Battle/Monster/Bull/BullFire"},
        {CHARA_TYPE.BULL_ICE, "Prefabs/Battle/Monster/Bull/BullIce"},
        {CHARA_TYPE.BLUE_DRAGON, "Prefabs/Battle/Monster/BlueDragon/BlueDragon"},
        {CHARA_TYPE.ICE_PLANT, "Prefabs/Battle/Monster/Plant/IcePlant"},
        {CHARA_TYPE.FIRE_SLIME, "Prefabs/Battle/Monster/Slime/FireSlime"},
        {CHARA_TYPE.KING_SHADOW, "Prefabs/Battle/Monster/Human/KingShadow"},
        {CHARA_TYPE.NPC_FRIEND, "Prefabs/Battle/Monster/Human/NPCFriend"},
        {CHARA_TYPE.FIRE_GOLEM, "Prefabs/Battle/Monster/FireGolem/FireGolem"},
        {CHARA_TYPE.WOLF_FIRE, "Prefabs/Battle/Monster/Wolf/WolfFire"},
        {CHARA_TYPE.DARK_SLIME, "Prefabs/Battle/Monster/Slime/DarkSlime"},
        {CHARA_TYPE.BAT, "Prefabs/Battle/Monster/Bat/Bat"},
        {CHARA_TYPE.MINOTAUR, "Prefabs/Battle/Monster/Minotaur/Minotaur"},
        {CHARA_TYPE.WEAK_MINOTAUR, "Prefabs/Battle/Monster/Minotaur/WeakMinotaur"},
        {CHARA_TYPE.DARK_MINOTAUR, "Prefabs/Battle/Monster/Minotaur/DarkMinotaur"},
        {CHARA_TYPE.DARK_WEAK_MINOTAUR, "Prefabs/Battle/Monster/Minotaur/DarkWeakMinotaur"},
        {CHARA_TYPE.SLIME_ICE, "Prefabs/Battle/Monster/Slime/SlimeIce"},
        {CHARA_TYPE.SLIME_AERO, "Prefabs/Battle/Monster/Slime/SlimeAero"},
        {CHARA_TYPE.SLIME_ELEC, "Prefabs/Battle/Monster/Slime/SlimeElec"},
        {CHARA_TYPE.SLIME_HOLY, "Prefabs/Battle/Monster/Slime/SlimeHoly"},
        {CHARA_TYPE.BULL_AERO, "Prefabs/Battle/Monster/Bull/BullAero"},
        {CHARA_TYPE.BULL_ELEC, "Prefabs/Battle/Monster/Bull/BullElec"},
        {CHARA_TYPE.BULL_CHAOS, "Prefabs/Battle/Monster/Bull/BullChaos"},
        {CHARA_TYPE.BULL_HOLY, "Prefabs/Battle/Monster/Bull/BullHoly"},
        {CHARA_TYPE.SLIME_SNOW, "Prefabs/Battle/Monster/Slime/SlimeSnow"},
        {CHARA_TYPE.UNDEAD_KNIGHT_SANTA, "Prefabs/Battle/Monster/UndeadKnight/UndeadKnightSanta"},
        {CHARA_TYPE.BULL_REINDEER, "Prefabs/Battle/Monster/Bull/BullReindeer"},
        {CHARA_TYPE.PLANT_STAR, "Prefabs/Battle/Monster/Plant/PlantStar"},
        {CHARA_TYPE.SLIME_RICECAKE, "Prefabs/Battle/Monster/Slime/SlimeRiceCake"},
        {CHARA_TYPE.SLIME_TOASTED_RICECAKE, "Prefabs/Battle/Monster/Slime/SlimeToastedRiceCake"},
        {CHARA_TYPE.KING_SLIME_DARUMA, "Prefabs/Battle/Monster/Slime/KingSlimeDaruma"},
        {CHARA_TYPE.PLANT_KADOMATSU, "Prefabs/Battle/Monster/Plant/PlantKadomatsu"},
        {CHARA_TYPE.SLIME_FLOWER, "Prefabs/Battle/Monster/Slime/SlimeFlower"},
        {CHARA_TYPE.DRYARD, "Prefabs/Battle/Monster/Dryard/Dryard"},
        {CHARA_TYPE.MINI_DRAGON_GREEN_EVENT, "Prefabs/Battle/Monster/MiniDragon/MiniDragonGreenEvent"},
        {CHARA_TYPE.KING_MINI_DRAGON_GREEN_EVENT, "Prefabs/Battle/Monster/MiniDragon/KingMiniDragonGreenEvent"},
        {CHARA_TYPE.FROG_FIRE, "Prefabs/Battle/Monster/Frog/FrogFire"},
        {CHARA_TYPE.FROG_ICE, "Prefabs/Battle/Monster/Frog/FrogIce"},
        {CHARA_TYPE.FROG_AERO, "Prefabs/Battle/Monster/Frog/FrogAero"},
        {CHARA_TYPE.FROG_ELEC, "Prefabs/Battle/Monster/Frog/FrogElec"},
        {CHARA_TYPE.FROG_CHAOS, "Prefabs/Battle/Monster/Frog/FrogChaos"},
        {CHARA_TYPE.FROG_HOLY, "Prefabs/Battle/Monster/Frog/FrogHoly"},
        {CHARA_TYPE.BAT_FIRE, "Prefabs/Battle/Monster/Bat/BatFire"},
        {CHARA_TYPE.BAT_ICE, "Prefabs/Battle/Monster/Bat/BatIce"},
        {CHARA_TYPE.BAT_AERO, "Prefabs/Battle/Monster/Bat/BatAero"},
        {CHARA_TYPE.BAT_ELEC, "Prefabs/Battle/Monster/Bat/BatElec"},
        {CHARA_TYPE.BAT_CHAOS, "Prefabs/Battle/Monster/Bat/BatChaos"},
        {CHARA_TYPE.BAT_HOLY, "Prefabs/Battle/Monster/Bat/BatHoly"},
        {CHARA_TYPE.MINOTAUR_FIRE, "Prefabs/Battle/Monster/Minotaur/MinotaurFire"},
        {CHARA_TYPE.MINOTAUR_ICE, "Prefabs/Battle/Monster/Minotaur/MinotaurIce"},
        {CHARA_TYPE.MINOTAUR_AERO, "Prefabs/Battle/Monster/Minotaur/MinotaurAero"},
        {CHARA_TYPE.MINOTAUR_ELEC, "Prefabs/Battle/Monster/Minotaur/MinotaurElec"},
        {CHARA_TYPE.MINOTAUR_CHAOS, "Prefabs/Battle/Monster/Minotaur/MinotaurChaos"},
        {CHARA_TYPE.MINOTAUR_HOLY, "Prefabs/Battle/Monster/Minotaur/MinotaurHoly"},
        {CHARA_TYPE.QUEEN, "Prefabs/Battle/Monster/Queen/Queen"},
        {CHARA_TYPE.SLIME_EVENT_FIRST, "Prefabs/Battle/Monster/Slime/Slime"},
        {CHARA_TYPE.SLIME_EVENT_SECOND, "Prefabs/Battle/Monster/Slime/Slime"},
        {CHARA_TYPE.SLIME_EVENT_THIRD, "Prefabs/Battle/Monster/Slime/Slime"},
        {CHARA_TYPE.MOLE, "Prefabs/Battle/Monster/Mole/Mole"},
        {CHARA_TYPE.MOLE_FIRE, "Prefabs/Battle/Monster/Mole/MoleFire"},
        {CHARA_TYPE.MOLE_ICE, "Prefabs/Battle/Monster/Mole/MoleIce"},
        {CHARA_TYPE.MOLE_AERO, "Prefabs/Battle/Monster/Mole/MoleAero"},
        {CHARA_TYPE.MOLE_ELEC, "Prefabs/Battle/Monster/Mole/MoleElec"},
        {CHARA_TYPE.MOLE_CHAOS, "Prefabs/Battle/Monster/Mole/MoleChaos"},
        {CHARA_TYPE.MOLE_HOLY, "Prefabs/Battle/Monster/Mole/MoleHoly"},
        {CHARA_TYPE.MINI_DRAGON_WHITE, "Prefabs/Battle/Monster/MiniDragon/MiniDragonWhite"},
        {CHARA_TYPE.KING_MINI_DRAGON_WHITE, "Prefabs/Battle/Monster/MiniDragon/KingMiniDragonWhite"},
        {CHARA_TYPE.COCKATRICE, "Prefabs/Battle/Monster/Cockatrice/Cockatrice"},
        {CHARA_TYPE.COCKATRICE_FIRE, "Prefabs/Battle/Monster/Cockatrice/CockatriceFire"},
        {CHARA_TYPE.COCKATRICE_ICE, "Prefabs/Battle/Monster/Cockatrice/CockatriceIce"},
        {CHARA_TYPE.COCKATRICE_AERO, "Prefabs/Battle/Monster/Cockatrice/CockatriceAero"},
        {CHARA_TYPE.COCKATRICE_ELEC, "Prefabs/Battle/Monster/Cockatrice/CockatriceElec"},
        {CHARA_TYPE.COCKATRICE_CHAOS, "Prefabs/Battle/Monster/Cockatrice/CockatriceChaos"},
        {CHARA_TYPE.COCKATRICE_HOLY, "Prefabs/Battle/Monster/Cockatrice/CockatriceHoly"},
        {CHARA_TYPE.HOLY_DRAGON, "Prefabs/Battle/Monster/HolyDragon/HolyDragon"},
        {CHARA_TYPE.GOBLIN, "Prefabs/Battle/Monster/Goblin/Goblin"},
        {CHARA_TYPE.GOBLIN_FIRE, "Prefabs/Battle/Monster/Goblin/GoblinFire"},
        {CHARA_TYPE.GOBLIN_ICE, "Prefabs/Battle/Monster/Goblin/GoblinIce"},
        {CHARA_TYPE.GOBLIN_AERO, "Prefabs/Battle/Monster/Goblin/GoblinAero"},
        {CHARA_TYPE.GOBLIN_ELEC, "Prefabs/Battle/Monster/Goblin/GoblinElec"},
        {CHARA_TYPE.GOBLIN_CHAOS, "Prefabs/Battle/Monster/Goblin/GoblinChaos"},
        {CHARA_TYPE.GOBLIN_HOLY, "Prefabs/Battle/Monster/Goblin/GoblinHoly"},
        {CHARA_TYPE.GARGOYLE, "Prefabs/Battle/Monster/Gargoyle/Gargoyle"},
        {CHARA_TYPE.GARGOYLE_FIRE, "Prefabs/Battle/Monster/Gargoyle/GargoyleFire"},
        {CHARA_TYPE.GARGOYLE_ICE, "Prefabs/Battle/Monster/Gargoyle/GargoyleIce"},
        {CHARA_TYPE.GARGOYLE_AERO, "Prefabs/Battle/Monster/Gargoyle/GargoyleAero"},
        {CHARA_TYPE.GARGOYLE_ELEC, "Prefabs/Battle/Monster/Gargoyle/GargoyleElec"},
        {CHARA_TYPE.GARGOYLE_CHAOS, "Prefabs/Battle/Monster/Gargoyle/GargoyleChaos"},
        {CHARA_TYPE.GARGOYLE_HOLY, "Prefabs/Battle/Monster/Gargoyle/GargoyleHoly"},
        {CHARA_TYPE.BALLISTA_METAL, "Prefabs/Battle/Monster/Ballista_Metal/Ballista_Metal"},
        {CHARA_TYPE.MINI_MINOTAUR, "Prefabs/Battle/Monster/MiniMinotaur/MiniMinotaur"},
        {CHARA_TYPE.MINI_MINOTAUR_FIRE, "Prefabs/Battle/Monster/MiniMinotaur/MiniMinotaurFire"},
        {CHARA_TYPE.MINI_MINOTAUR_ICE, "Prefabs/Battle/Monster/MiniMinotaur/MiniMinotaurIce"},
        {CHARA_TYPE.MINI_MINOTAUR_AERO, "Prefabs/Battle/Monster/MiniMinotaur/MiniMinotaurAero"},
        {CHARA_TYPE.MINI_MINOTAUR_ELEC, "Prefabs/Battle/Monster/MiniMinotaur/MiniMinotaurElec"},
        {CHARA_TYPE.MINI_MINOTAUR_CHAOS, "Prefabs/Battle/Monster/MiniMinotaur/MiniMinotaurChaos"},
        {CHARA_TYPE.MINI_MINOTAUR_HOLY, "Prefabs/Battle/Monster/MiniMinotaur/MiniMinotaurHoly"},
        {CHARA_TYPE.MINI_BULL, "Prefabs/Battle/Monster/Bull/MiniBull"},
        {CHARA_TYPE.MINI_BULL_FIRE, "Prefabs/Battle/Monster/Bull/MiniBullFire"},
        {CHARA_TYPE.MINI_BULL_ICE, "Prefabs/Battle/Monster/Bull/MiniBullIce"},
        {CHARA_TYPE.MINI_BULL_AERO, "Prefabs/Battle/Monster/Bull/MiniBullAero"},
        {CHARA_TYPE.MINI_BULL_ELEC, "Prefabs/Battle/Monster/Bull/MiniBullElec"},
        {CHARA_TYPE.MINI_BULL_CHAOS, "Prefabs/Battle/Monster/Bull/MiniBullChaos"},
        {CHARA_TYPE.MINI_BULL_HOLY, "Prefabs/Battle/Monster/Bull/MiniBullHoly"},
        {CHARA_TYPE.MINI_BULL_REINDEER, "Prefabs/Battle/Monster/Bull/MiniBullReindeer"},
        {CHARA_TYPE.MINI_BULL_HORNLESS, "Prefabs/Battle/Monster/Bull/MiniHornlessBull"},
        {CHARA_TYPE.SLIME_EVENT_FOURTH, "Prefabs/Battle/Monster/Slime/Slime"},
        {CHARA_TYPE.SLIME_EVENT_FIFTH, "Prefabs/Battle/Monster/Slime/Slime"},
        {CHARA_TYPE.SLIME_EVENT_SIXTH, "Prefabs/Battle/Monster/Slime/Slime"},
        {CHARA_TYPE.SLIME_EVENT_SEVENTH, "Prefabs/Battle/Monster/Slime/Slime"},
        {CHARA_TYPE.SLIME_EVENT_EIGHTTH, "Prefabs/Battle/Monster/Slime/Slime"},
        {CHARA_TYPE.ARMOR_BULL, "Prefabs/Battle/Monster/Bull/ArmorBull"},
        {CHARA_TYPE.PLANT_FIRE, "Prefabs/Battle/Monster/Plant/PlantFire"},
        {CHARA_TYPE.PLANT_AERO, "Prefabs/Battle/Monster/Plant/PlantAero"},
        {CHARA_TYPE.PLANT_ELEC, "Prefabs/Battle/Monster/Plant/PlantElec"},
        {CHARA_TYPE.PLANT_CHAOS, "Prefabs/Battle/Monster/Plant/PlantChaos"},
        {CHARA_TYPE.PLANT_HOLY, "Prefabs/Battle/Monster/Plant/PlantHoly"},
        {CHARA_TYPE.PLANT_GRASP, "Prefabs/Battle/Monster/Plant/PlantGrasp"},
        {CHARA_TYPE.PLANT_GRASP_FIRE, "Prefabs/Battle/Monster/Plant/PlantGraspFire"},
        {CHARA_TYPE.PLANT_GRASP_ICE, "Prefabs/Battle/Monster/Plant/PlantGraspIce"},
        {CHARA_TYPE.PLANT_GRASP_AERO, "Prefabs/Battle/Monster/Plant/PlantGraspAero"},
        {CHARA_TYPE.PLANT_GRASP_ELEC, "Prefabs/Battle/Monster/Plant/PlantGraspElec"},
        {CHARA_TYPE.PLANT_GRASP_CHAOS, "Prefabs/Battle/Monster/Plant/PlantGraspChaos"},
        {CHARA_TYPE.PLANT_GRASP_HOLY, "Prefabs/Battle/Monster/Plant/PlantGraspHoly"},
        {CHARA_TYPE.SLIME_KNIGHT, "Prefabs/Battle/Monster/Slime/SlimeKnight"},
        {CHARA_TYPE.BALLISTA_BLOOD, "Prefabs/Battle/Monster/Ballista/BallistaBlood"},
        {CHARA_TYPE.SLIME_GREEN, "Prefabs/Battle/Monster/Slime/SlimeGreen"},
        {CHARA_TYPE.KING_SLIME_GREEN, "Prefabs/Battle/Monster/Slime/KingSlimeGreen"},
        {CHARA_TYPE.SLIME_ZOMBIE, "Prefabs/Battle/Monster/Slime/SlimeZombie"},
        {CHARA_TYPE.KING_SLIME_ZOMBIE, "Prefabs/Battle/Monster/Slime/KingSlimeZombie"},
        {CHARA_TYPE.MIMIC_GOLD, "Prefabs/Battle/Monster/Mimic/MimicGold"},
        {CHARA_TYPE.MIMIC_FIRE, "Prefabs/Battle/Monster/Mimic/MimicFire"},
        {CHARA_TYPE.MIMIC_ICE, "Prefabs/Battle/Monster/Mimic/MimicIce"},
        {CHARA_TYPE.MIMIC_AERO, "Prefabs/Battle/Monster/Mimic/MimicAero"},
        {CHARA_TYPE.MIMIC_ELEC, "Prefabs/Battle/Monster/Mimic/MimicElec"},
        {CHARA_TYPE.MIMIC_CHAOS, "Prefabs/Battle/Monster/Mimic/MimicChaos"},
        {CHARA_TYPE.MIMIC_HOLY, "Prefabs/Battle/Monster/Mimic/MimicHoly"},
        {CHARA_TYPE.KING_MIMIC, "Prefabs/Battle/Monster/Mimic/KingMimic"},
        {CHARA_TYPE.KING_MIMIC_GOLD, "Prefabs/Battle/Monster/Mimic/KingMimicGold"},
        {CHARA_TYPE.KING_MIMIC_FIRE, "Prefabs/Battle/Monster/Mimic/KingMimicFire"},
        {CHARA_TYPE.KING_MIMIC_ICE, "Prefabs/Battle/Monster/Mimic/KingMimicIce"},
        {CHARA_TYPE.KING_MIMIC_AERO, "Prefabs/Battle/Monster/Mimic/KingMimicAero"},
        {CHARA_TYPE.KING_MIMIC_ELEC, "Prefabs/Battle/Monster/Mimic/KingMimicElec"},
        {CHARA_TYPE.KING_MIMIC_CHAOS, "Prefabs/Battle/Monster/Mimic/KingMimicChaos"},
        {CHARA_TYPE.KING_MIMIC_HOLY, "Prefabs/Battle/Monster/Mimic/KingMimicHoly"},
        {CHARA_TYPE.SLIME_SAMURAI, "Prefabs/Battle/Monster/Slime/SlimeSamurai"},
        {CHARA_TYPE.SLIME_MASK, "Prefabs/Battle/Monster/Slime/SlimeMask"},
        {CHARA_TYPE.SLIME_BRIDE, "Prefabs/Battle/Monster/Slime/SlimeBride"},
        {CHARA_TYPE.UNDEAD_KNIGHT_SAMURAI, "Prefabs/Battle/Monster/UndeadKnight/UndeadKnightSamurai"},
        {CHARA_TYPE.PLANT_BOUQUET, "Prefabs/Battle/Monster/Plant/PlantBouquet"},
        {CHARA_TYPE.DRAIN_BAT, "Prefabs/Battle/Monster/DrainBat/DrainBat"},
        {CHARA_TYPE.DRAIN_BAT_FIRE, "Prefabs/Battle/Monster/DrainBat/DrainBatFire"},
        {CHARA_TYPE.DRAIN_BAT_ICE, "Prefabs/Battle/Monster/DrainBat/DrainBatIce"},
        {CHARA_TYPE.DRAIN_BAT_AERO, "Prefabs/Battle/Monster/DrainBat/DrainBatAero"},
        {CHARA_TYPE.DRAIN_BAT_ELEC, "Prefabs/Battle/Monster/DrainBat/DrainBatElec"},
        {CHARA_TYPE.DRAIN_BAT_CHAOS, "Prefabs/Battle/Monster/DrainBat/DrainBatChaos"},
        {CHARA_TYPE.DRAIN_BAT_HOLY, "Prefabs/Battle/Monster/DrainBat/DrainBatHoly"},
        {CHARA_TYPE.MINI_DRAGON_FREEZE, "Prefabs/Battle/Monster/MiniDragon/MiniDragonFreeze"},
        {CHARA_TYPE.KING_MINI_DRAGON_FREEZE, "Prefabs/Battle/Monster/MiniDragon/MiniDragonFreeze"},
        {CHARA_TYPE.UNDEAD_SKELETON_REAPER, "Prefabs/Battle/Monster/UndeadKnight/UndeadSkeletonReaper"},
        {CHARA_TYPE.UNDEAD_KING_SKELETON_REAPER, "Prefabs/Battle/Monster/UndeadKnight/UndeadSkeletonReaper"},
        {CHARA_TYPE.STICKY_FROG, "Prefabs/Battle/Monster/StickyFrog/StickyFrog"},
        {CHARA_TYPE.WIND_DRAGON, "Prefabs/Battle/Monster/HolyDragon/HolyDragon"},
        {CHARA_TYPE.MINI_DRYARD, "Prefabs/Battle/Monster/Dryard/MiniDryard"},
        {CHARA_TYPE.IRON_GIANT, "Prefabs/Battle/Monster/IronGiant/IronGiant"},
        {CHARA_TYPE.GIANT_BIT, "Prefabs/Battle/Monster/GiantBit/GiantBit"},
        {CHARA_TYPE.BOMB, "Prefabs/Battle/Monster/Bomb/Bomb"},
        {CHARA_TYPE.SLIME_ZOMBIE_EN, "Prefabs/Battle/Monster/Slime/SlimeZombie"},
        {CHARA_TYPE.KING_SLIME_ZOMBIE_EN, "Prefabs/Battle/Monster/Slime/KingSlimeZombie"},
        {CHARA_TYPE.KING_SLIME_GREEN_EN, "Prefabs/Battle/Monster/Slime/KingSlimeGreen"},
        {CHARA_TYPE.WOLF_DARK, "Prefabs/Battle/Monster/Wolf/WolfDark"},
        {CHARA_TYPE.MIMIC_GOLD_EN, "Prefabs/Battle/Monster/Mimic/MimicGold"},
        {CHARA_TYPE.KING_MIMIC_GOLD_EN, "Prefabs/Battle/Monster/Mimic/KingMimicGold"},
        {CHARA_TYPE.KING_ICE_PLANT, "Prefabs/Battle/Monster/Plant/KingIcePlant"},
        {CHARA_TYPE.KING_BULL_REINDEER, "Prefabs/Battle/Monster/Bull/BullReindeer"},
        {CHARA_TYPE.BALLISTA_BERSERK, "Prefabs/Battle/Monster/Ballista/BallistaBerserk"},
        {CHARA_TYPE.FROG_BERSERK, "Prefabs/Battle/Monster/Frog/FrogBerserk"},
        {CHARA_TYPE.KING_SLIME_CHINESE, "Prefabs/Battle/Monster/Slime/KingSlimeChinese"},
        {CHARA_TYPE.KING_CHINESE_PLANT, "Prefabs/Battle/Monster/Plant/KingChinesePlant"},
        {CHARA_TYPE.KING_BULL_CHINESE, "Prefabs/Battle/Monster/Bull/KingBullChinese"},
        {CHARA_TYPE.GOLD_DRAGON, "Prefabs/Battle/Monster/GoldDragon/GoldDragon"},
        {CHARA_TYPE.KING_MIMIC_CHINESE, "Prefabs/Battle/Monster/Mimic/KingMimicChinese"},
        {CHARA_TYPE.MINOTAUR_CHINESE, "Prefabs/Battle/Monster/Minotaur/MinotaurChinese"}
    };

    /// <summary>
    /// キャラクタータイプに応じたPrefabのパスを返す。
    /// </summary>
    public static string GetPrefabPath( CHARA_TYPE charaType )
    {
        // Table entries always win over the derived form, which matters where a path breaks the
        // naming pattern: ENEMY resolves to Human/Human, WOLF_GRAY shares Wolf/Wolf with
        // WOLF_BLUE, and PLAYER lives outside the Monster folder, so the fallback could never
        // produce it. A type missing from the table gets Prefabs/Battle/Monster/{Name}/{Name};
        // MINI_DRAGON would derive Prefabs/Battle/Monster/MiniDragon/MiniDragon, which equals its
        // entry. The table is static and built once when the class initialises, and a key added
        // twice would make the initializer's Add throw at that point, so every static use of this
        // class would fail.
        return CharaTypeExtensions.GeneratePath( charaType, _prefabPaths, "Prefabs/Battle/Monster/{0}/{0}" );
    }

    /// <summary>
    /// 魔法戦闘力を代入します。
    /// </summary>
    public int Atb
    {
        // Write-only: the class has no getter for this property, so reads go through GetAtb, and
        // an override of that method may answer without consulting this field. The value is stored
        // exactly as given, with no range check, so zero or negative numbers are kept.
        set { _Atb = value; }
    }

    /// <summary>
    /// 魔法戦闘力を参照。
    /// </summary>
    /// <remarks>
    /// キャラクター側の固有設定の魔法戦力を返します。
    /// </remarks>
    /// <returns>数値</returns>
    public virtual int GetAtb()
    {
        // The base version returns the stored field unchanged. The field starts at 0 unless the
        // serialized asset or the Atb setter has supplied another value. Callers should use this
        // method rather than the field, because only the virtual call picks up a subclass's
        // override.
        return _Atb;
    }

    /// <summary>
    /// 最大体力を代入
    /// </summary>
    public int MaxHP
    {
        // Only replaces the stored maximum and performs no validation, so zero or a negative
        // number is kept as is. Nothing in this class holds a current HP value for this setter to
        // adjust alongside.
        set { _MaxHP = value; }
    }

    /// <summary>
    /// 最大体力を参照。
    /// </summary>
    /// <remarks>
    /// バフやデバフ処理の解除や付加をして取得することを想定。
    /// </remarks>
    /// <returns>数値</returns>
    public virtual int GetMaxHP()
    {
        // This base version reports the serialized value with no adjustment, starting at 0 unless
        // set. Any modified value a caller should see has to come from an override of this virtual
        // method.
        return _MaxHP;
    }

    /// <summary>
    /// 魔法防御力を代入
    /// </summary>
    public int Defense
    {
        // Stores the value as given, with no range check. Unlike the HP and Atb fields, which
        // default to 0, the defense field starts at 100, so a parameter that is never assigned
        // still reports 100 from GetDefense.
        set { _Defense = value; }
    }

    /// <summary>
    /// 魔法防御力を参照
    /// </summary>
    /// <returns>魔法防御力</returns>
    public virtual int GetDefense()
    {
        // Returns the stored value as is; subclasses may override this to report a different value
        // while the field stays untouched.
        return _Defense;
    }

    /// <summary>
    /// Uses this instance's CharaType, so that field must be assigned before the call; if it is
    /// never set, it keeps the enum's zero value and resolves whichever path that member maps to.
    /// </summary>
    public GameObject GetPrefab()
    {
        // The path is resolved and the asset loaded on every call, with no reference cached here.
        // Resources.Load returns null when no asset exists at that path under a Resources folder,
        // and the as-cast also yields null when the asset found is not a GameObject, so callers
        // must handle null in both cases instead of expecting an exception.
        return Resources.Load(GetPrefabPath(this.CharaType)) as GameObject;
    }
}
