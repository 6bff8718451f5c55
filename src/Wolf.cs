/*
 * Wolf monster character. It gives typed access to the wolf's own sound, animation, effect and
 * helper components, and picks its AI component by CharacterType. It adjusts skill resistance and
 * skill damage for the WOLF_GUARDS type. It also serves the queries the AI and states use: bite
 * targets inside a fan area, random placeable points for scattering souls, and recovery amounts.
 * Init builds the fan area, caches the trail and destructor components, resets the charge glow,
 * and attaches an optional sling collider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Wolf : Monster
{
    /// <summary>
    /// These are indices into the monster's attack-power parameters; GetParameter,
    /// ElementAtOrDefault and ElementRateIndex read values at these positions.
    /// </summary>
    public static class ATTACK_NUMBERS
    {
        public const int Charge = 0;
        public const int Bite = 1;
        public const int Howl = 2;
        public const int ElementRate = 3;
        public const int SoulRecoveryRate = 4;
        public const int SkillResist = 5;
        public const int BraveSkillRate = 6;
    }

    /// <summary>
    /// WolfAI reads this list: its count raises the charge chance, and each soul's position becomes
    /// a charge waypoint.
    /// </summary>
    public readonly List<WolfSoul> Souls = new List<WolfSoul>();

    public Transform Root { get { return GetBone("chr_root/root"); } }
    public Transform Head { get { return GetBone("chr_root/root/top/spine/neck/head"); } }

    private ParticleSystem howlEffect;
    public ParticleSystem HowlEffect
    {
        get
        {
            // Unity's bool conversion is false for both null and a destroyed component, so in
            // either case the child lookup runs again and refreshes the cache.
            if (howlEffect)
                return howlEffect;
            howlEffect = transform.FindChildByName("HowlEffect").GetComponent<ParticleSystem>();
            return howlEffect;
        }
    }

    public Logic_Wolf_Sound Sound { get { return (Logic_Wolf_Sound)base.Sound; } }
    public WolfSEParameter SEParam { get { return (WolfSEParameter)monster_separameter; } }
    public WolfSoulScatter SoulScatter { get { return ComponentCache.GetComponent<WolfSoulScatter>(true); } }
    public WolfSoulCollecter SoulCollecter { get { return ComponentCache.GetComponent<WolfSoulCollecter>(true); } }
    public WolfResistChanger ResistChanger { get { return ComponentCache.GetComponent<WolfResistChanger>(true); } }
    public FanArea FanArea { get; private set; }
    public WolfDestructor Destructor { get; private set; }
    public GhostMeshTrailEffect GhostMeshTrail { get; private set; }

    public Logic_Wolf_Animation Animation { get { return (Logic_Wolf_Animation)base.Animation; } }
    public Logic_Wolf_Effect Effect { get { return (Logic_Wolf_Effect)base.Effect; } }

    public override bool CanKnockBack { get { return true; } }
    public override float KnockBackWeight { get { return 1.6f; } }
    /// <summary>
    /// An existing AI component is reused before a new one is added. WOLF_GRAY gets WolfGrayAI, and
    /// every other type gets WolfAI.
    /// </summary>
    public override ICharacterAI AddAI()
    {
        switch (CharacterType)
        {
            case CHARA_TYPE.WOLF_GRAY:
                var grayAi = GetComponent<WolfGrayAI>();
                if (!grayAi)
                    grayAi = gameObject.AddComponent<WolfGrayAI>();
                return grayAi;
            default:
                var wolfAi = GetComponent<WolfAI>();
                if (!wolfAi)
                    wolfAi = gameObject.AddComponent<WolfAI>();
                return wolfAi;
        }
    }
    public override int LinkSkillResist
    {
        get
        {
            // Only WOLF_GUARDS reads BraveSkillRate, with 0 as the second argument; other types
            // keep the base value.
            if (CharacterType == CHARA_TYPE.WOLF_GUARDS)
            {
                return GetParameter(ATTACK_NUMBERS.BraveSkillRate, 0);
            }
            return base.LinkSkillResist;
        }
    }
    public override BattleCharacterStats GetStats()
    {
        var stats = base.GetStats();
        if (CharacterType == CHARA_TYPE.WOLF_GUARDS)
        {
            // SkillResist is a percentage taken off skill damage. A value of 30 gives (100 - 30) /
            // 100 = 0.7, and 99 is passed as the second argument to GetParameter.
            stats.SkillDmgMultiplier = (100 - GetParameter(ATTACK_NUMBERS.SkillResist, 99)) / 100f;
        }
        return stats;
    }

    protected override void Init(CharacterParameter param)
    {
        base.Init(param);
        InitFanArea();
        GhostMeshTrail = GetComponentInChildren<GhostMeshTrailEffect>();
        Destructor = GetComponent<WolfDestructor>();
        // Every wolf starts with the charge glow off (_Intensity 0).
        EndChargeMode();

        // The sling collider sub-model is optional. When it is present, it is reparented under the
        // wolf and ClearLocal is applied to its transform.
        var slingObject = resource.GetSubModel("SlingSkillCollider");
        if (slingObject != null)
        {
            slingObject.transform.parent = gameObject.transform;
            slingObject.transform.ClearLocal();
        }
    }

    public override string AnimatorControllerPath
    {
        get { return null; }
    }

    public override string GetModelPath(CHARA_TYPE char_type)
    {
        // Only BLUE, FIRE and DARK are mapped explicitly; any other type, including GRAY and
        // GUARDS, loads "monster_Wolf".
        switch (char_type)
        {
            case CHARA_TYPE.WOLF_BLUE:
                return "monster_Wolf";
            case CHARA_TYPE.WOLF_FIRE:
                return "monster_WolfFire";
            case CHARA_TYPE.WOLF_DARK:
                return "monster_Wolf_dark";
            default:
                return "monster_Wolf";
        }
    }

    public override string GroupId { get { return Id.ToString(); } }

    protected override int ElementRateIndex { get { return ATTACK_NUMBERS.ElementRate; } }

    private void InitFanArea()
    {
        // The bite fan covers 45 degrees with radius 8 and is kept hidden; GetBiteAttackTargets
        // tests against it.
        FanArea = AIUtil.CreateFanArea(this, false);
        FanArea.CentralAngle = 45f;
        FanArea.Radius = 8f;
        FanArea.Hide();
    }

    public IEnumerable<CharacterBase> GetBiteAttackTargets()
    {
        // Candidates are stage objects intersecting the fan that are active characters of a
        // different PlayerType, paired with their squared distance to the wolf.
        var list = AIUtil.StageObjectsIntersectsWith(FanArea)
            .OfType<CharacterBase>()
            .Where(chara => chara.gameObject.activeInHierarchy)
            .Where(chara => chara.PlayerType != PlayerType)
            .Select(chara => new { chara, distance = (chara.CacheTrans.position - CacheTrans.position).sqrMagnitude })
            .Select(a => new { a.chara, a.distance })
            .ToList();

        // The comparer rounds the difference of squared distances up. Distances of 4.2 and 4.0
        // give ceil(0.2) = 1, so the farther one sorts later. In the opposite order they give
        // ceil(-0.2) = 0, which counts as equal.
        list.Sort((a, b) => Mathf.CeilToInt(a.distance - b.distance));
        return list.Select(l => l.chara);
    }

    /// <summary>
    /// ÆüÆà¤ò»È¤¦¤È¤­¤Î¥Éµï¤­¤«¤±¤ÎÌܾ¸ÅÀ¤ò»ØÄꤹ¤ë¤¿¤á¤Î¥¯¥éy¥¹
    /// </summary>
    public IEnumerable<Vector3> GetRandomPoints(int count, float radius)
    {
        // This shuffles the stage's placeable sphere grid points for the given radius and takes
        // the first count of them. The result is lazy and holds fewer than count points when fewer
        // exist.
        var tile = Singleton<Stage>.I;
        var points = AIUtil.GridPointsSpherePlacable(tile, 0.5f, radius, 0);
        var shuffled = UnityUtils.Shuffle(points.ToList());

        return shuffled.Take(count);
    }

    public void BeginChargeMode()
    {
        // The IGhostBuilder is looked up in the children on every call, and its materials are set
        // to _Intensity 3 to show the charge mode.
        var materials = (GetComponentInChildren(typeof(IGhostBuilder)) as IGhostBuilder).GetMaterials();
        foreach (var material in materials)
        {
            material.SetFloat("_Intensity", 3f);
        }
    }

    public void EndChargeMode()
    {
        var materials = (GetComponentInChildren(typeof(IGhostBuilder)) as IGhostBuilder).GetMaterials();
        foreach (var material in materials)
        {
            material.SetFloat("_Intensity", 0);
        }
    }

    public void Recovery()
    {
        // The SoulRecoveryRate parameter is a percentage of max HP, clamped to 0–1. With 1000 max
        // HP, 25 heals 250 and 150 heals 1000; when the parameter is missing, ElementAtOrDefault
        // yields 0 and nothing is healed.
        var rate = Mathf.Clamp(Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.SoulRecoveryRate) / 100f, 0, 1f);
        var recoverySet = Mathf.FloorToInt(Status.MaxHP * rate);
        Operator.ExecuteOperations(
            new RecoverOperation() { RecieverId = Id, RecoverValue = recoverySet }
        );
    }

    public GimmickResource GetSoulResource()
    {
        // The soul gimmick is the wolf's first gimmick resource, at index 0.
        return resource.GetGimmickResource(0);
    }
}
