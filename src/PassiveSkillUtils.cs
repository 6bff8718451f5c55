/*
 * Passive skills are handled two ways here. At runtime, ApplyPassiveSkill(Type, Player,
 * SkillModel) attaches the skill's PassiveSkillBase subclass as a component and calls its Apply,
 * either on the one target or, for types tagged PartyPassiveSkill, on every stage player. For stat
 * display, SkillAppliedStatus starts from the weapon's attack, the head's HP and the body's
 * defence, each with a synergy bonus, and adds the percentage rates of every skill whose
 * attributes match. The equipment-based ApplyPassiveSkill overloads feed it each part's own
 * non-party skills and then the party skills collected by GetPartySkills. GetPassiveSkills groups
 * skill records by their resolved class type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class PassiveSkillUtils
{
    /// <summary>
    /// Returns false and attaches nothing when the type does not derive from PassiveSkillBase, and
    /// true otherwise. For a party-tagged type the target argument is unused, and the players list
    /// decides who receives the skill.
    /// </summary>
    public static bool ApplyPassiveSkill(Type passiveSkillType, Player target, SkillModel skill)
    {
        if (passiveSkillType.IsSubclassOf(typeof(PassiveSkillBase)) == false) {
            return false;
        }

        if (AttributeUtils.HasAttribute<SkillAttributes.PartyPassiveSkill>(passiveSkillType, false)) {
            ApplyPartyPassiveSkill(passiveSkillType, skill);
        } else {
            ApplySelfPassiveSkill(passiveSkillType, target, skill);
        }

        return true;
    }

    private static void ApplySelfPassiveSkill(Type passiveSkillType, Player target, SkillModel skill)
    {
        // The caller's IsSubclassOf check is what lets this cast succeed; each call adds another
        // component to the player's GameObject.
        var passiveSkillBase = (PassiveSkillBase)target.gameObject.AddComponent(passiveSkillType);
        passiveSkillBase.Apply(target, skill);
    }

    private static void ApplyPartyPassiveSkill(Type passiveSkillType, SkillModel skill)
    {
        // Each player in StageObjectManager.I.Players gets its own component and its own Apply
        // call with the same SkillModel.
        foreach (var player in StageObjectManager.I.Players) {
            ApplySelfPassiveSkill(passiveSkillType, player, skill);
        }
    }

    /// <summary>
    /// Groups skills by the class their classname resolves to and keeps input order inside each
    /// list; for example, two records naming the same class end up under one key with two entries.
    /// Null input gives an empty dictionary, unknown names are logged and skipped, and types not
    /// derived from PassiveSkillBase are dropped silently.
    /// </summary>
    public static Dictionary<Type, List<SkillModel>> GetPassiveSkills(List<SkillModel> skills)
    {
        var passiveSkills = new Dictionary<Type, List<SkillModel>>();
        if (skills == null) {
            return passiveSkills;
        }

        foreach (var skill in skills) {
            var skillType = TypeHelper.GetType(skill.classname);
            if (skillType == null) {
                Debug.LogError("[PassiveSkillUtils] Unknown skill type. : " + skill.classname);
                continue;
            }

            if (skillType.IsSubclassOf(typeof(PassiveSkillBase)) == false) {
                continue;
            }

            if (passiveSkills.ContainsKey(skillType) == false) {
                passiveSkills.Add(skillType, new List<SkillModel>());
            }

            passiveSkills[skillType].Add(skill);
        }

        return passiveSkills;
    }

    /// <summary>
    /// Holds three per-stat calculators that share one weapon type. Call Apply with skills any
    /// number of times, then read atk, hp and def, which reflect every rate accumulated so far.
    /// </summary>
    public class SkillAppliedStatus
    {
        WeaponStatusUp atkUp;
        HeadStatusUp hpUp;
        BodyStatusUp defUp;

        public SkillAppliedStatus(WeaponModel weapon, HeadModel head, BodyModel body, int synergyRate)
        {
            // With no weapon, GLOVE is used as the weapon type for every weapon-limitation check.
            var weaponType = weapon != null ? weapon.ToWeaponParameter().GetWeaponType() : WeaponParameter.TYPE.GLOVE;
            atkUp = new WeaponStatusUp(weapon, synergyRate, weaponType);
            hpUp = new HeadStatusUp(head, synergyRate, weaponType);
            defUp = new BodyStatusUp(body, synergyRate, weaponType);
        }

        public int atk { get { return atkUp.value; } }
        public int hp { get { return hpUp.value; } }
        public int def { get { return defUp.value; } }

        /// <summary>
        /// A null holder or a null skill list adds nothing.
        /// </summary>
        public void Apply(IHasSkillList skillListHolder)
        {
            if (skillListHolder == null) {
                return;
            }

            var skills = skillListHolder.GetSkillModels();
            if (skills != null) {
                Apply(skills.ToArray());
            }
        }

        public void Apply(SkillModel[] skills)
        {
            foreach (var skill in skills) {
                Apply(skill);
            }
        }

        /// <summary>
        /// Each skill is offered to all three calculators, and each one decides by its own
        /// attribute checks whether the skill counts.
        /// </summary>
        void Apply(SkillModel skill)
        {
            atkUp.Apply(skill);
            hpUp.Apply(skill);
            defUp.Apply(skill);
        }

        /// <summary>
        /// Holds a base value, the part's material and the weapon type, plus a percentage rate
        /// summed over the matching skills.
        /// </summary>
        abstract class StatusUp
        {
            int material;
            float rate = 0.0f;
            protected abstract SkillAttributes.StatusUp.Type type { get; }

            /// <summary>
            /// Stays 1 when the part is null, because SetParam is then never called; a missing part
            /// therefore reports 1 rather than 0, and its weapon checks use GLOVE.
            /// </summary>
            int baseValue = 1;
            WeaponParameter.TYPE weapon = WeaponParameter.TYPE.GLOVE;

            protected StatusUp()
            {
            }

            /// <summary>
            /// Rounds the base scaled by (100 + rate) percent: a base of 200 with rate 15 gives 200
            /// × 1.15 = 230, and with no matching skills the base itself is returned.
            /// </summary>
            public int value { get { return Mathf.RoundToInt(baseValue * ((100.0f + rate) / 100.0f)); } }

            protected void SetParam(int baseValue, int material, WeaponParameter.TYPE weapon)
            {
                this.baseValue = baseValue;
                this.material = material;
                this.weapon = weapon;
            }

            /// <summary>
            /// Rates add rather than multiply: two 10% skills make rate 20, so the value is 120% of
            /// the base, not 121%.
            /// </summary>
            public void Apply(SkillModel skill)
            {
                if (IsEffective(skill)) {
                    rate += GetSkillRate(skill);
                }
            }

            protected virtual bool IsEffective(SkillModel skill)
            {
                // A skill counts only if it names this stat through StatusUp or MixedStatusUP and
                // also passes both the material limit and the weapon limit.
                return (IsEffectiveStatus(skill) || IsEffectiveMixedStatus(skill)) && IsEffectiveMaterial(skill) && IsEffectiveWeapon(skill);
            }

            /// <summary>
            /// If any MixedStatusUP attribute lists this stat as its second type, rate2 is used;
            /// otherwise rate is used. One mixed skill can therefore raise its first stat by rate
            /// and its second by rate2.
            /// </summary>
            protected float GetSkillRate(SkillModel skill)
            {
                foreach (var attr in skill.GetPassiveSkillAttributes().OfType<SkillAttributes.MixedStatusUP>()) {
                    if (attr.IsSecondType(type) == true) {
                        return skill.rate2;
                    }
                }
                return (float)skill.rate;
            }

            bool IsEffectiveStatus(SkillModel skill)
            {
                bool result = false;
                // True if any StatusUp attribute covers this stat; a skill without such an
                // attribute gives false.
                foreach (var attr in skill.GetPassiveSkillAttributes().OfType<SkillAttributes.StatusUp>()) {
                    result |= attr.IsEffective(type);
                }
                return result;
            }

            bool IsEffectiveMixedStatus(SkillModel skill)
            {
                bool result = false;
                foreach (var attr in skill.GetPassiveSkillAttributes().OfType<SkillAttributes.MixedStatusUP>()) {
                    result |= attr.IsEffective(type);
                }
                return result;
            }

            bool IsEffectiveMaterial(SkillModel skill)
            {
                // With no MaterialTypeLimitation, every material qualifies; when there are
                // several, matching any one of them is enough.
                var attrs = skill.GetPassiveSkillAttributes().OfType<SkillAttributes.MaterialTypeLimitation>().ToArray();
                if (attrs.Length == 0) {
                    return true;
                }
                foreach (var attr in attrs) {
                    if (attr.IsEffective(material)) {
                        return true;
                    }
                }
                return false;
            }

            protected bool IsEffectiveWeapon(SkillModel skill)
            {
                // Weapon limits follow the same rule, but are checked against the equipped
                // weapon's type for all three stats, so a BLADE-limited HP skill raises head HP
                // only while a blade is equipped.
                var attrs = skill.GetPassiveSkillAttributes().OfType<SkillAttributes.WeaponTypeLimitation>().ToArray();
                if (attrs.Length == 0) {
                    return true;
                }
                foreach (var attr in attrs) {
                    if (attr.IsEffective(weapon)) {
                        return true;
                    }
                }
                return false;
            }
        }

        class WeaponStatusUp : StatusUp
        {
            public WeaponStatusUp(WeaponModel weapon, int synergyRate, WeaponParameter.TYPE weaponType)
            {
                if (weapon != null) {
                    // Synergy adds a rounded percentage of the base: atk 100 with synergyRate 20
                    // gives 100 + 20 = 120, and zero synergy keeps the raw atk.
                    var value = weapon.atk + Mathf.RoundToInt(weapon.atk * synergyRate / 100.0f);
                    SetParam(value, weapon.material, weaponType);
                }
            }

            protected override SkillAttributes.StatusUp.Type type { get { return SkillAttributes.StatusUp.Type.Attack; } }
        }

        class HeadStatusUp : StatusUp
        {
            public HeadStatusUp(HeadModel head, int synergyRate, WeaponParameter.TYPE weapon)
            {
                if (head != null) {
                    var value = head.hp + Mathf.RoundToInt(head.hp * synergyRate / 100.0f);
                    SetParam(value, head.material, weapon);
                }
            }

            protected override SkillAttributes.StatusUp.Type type { get { return SkillAttributes.StatusUp.Type.HP; } }
        }

        class BodyStatusUp : StatusUp
        {
            public BodyStatusUp(BodyModel body, int synergyRate, WeaponParameter.TYPE weapon)
            {
                if (body != null) {
                    var value = body.def + Mathf.RoundToInt(body.def * synergyRate / 100.0f);
                    SetParam(value, body.material, weapon);
                }
            }

            protected override SkillAttributes.StatusUp.Type type { get { return SkillAttributes.StatusUp.Type.Defence; } }
        }
    }

    /// <summary>
    /// Convenience overload that reads the character's three parts; chara must not be null, while a
    /// null friends array only means no friend skills.
    /// </summary>
    public static SkillAppliedStatus ApplyPassiveSkill (CharaModel chara, CharaModel[] friends, int synergyRate = 0) {
        return ApplyPassiveSkill(chara.weapon, chara.head, chara.body, GetPartySkills(friends, chara.weapon, chara.head, chara.body), synergyRate);
    }

    /// <summary>
    /// Each part contributes only its non-party skills, and party skills enter only through
    /// partySkills, so a part's own party skill is counted once, through that list.
    /// </summary>
    public static SkillAppliedStatus ApplyPassiveSkill(WeaponModel weapon, HeadModel head, BodyModel body, SkillModel[] partySkills, int synergyRate = 0)
    {
        var skillApplied = new SkillAppliedStatus(weapon, head, body, synergyRate);
        skillApplied.Apply(GetSelfSkills(weapon));
        skillApplied.Apply(GetSelfSkills(head));
        skillApplied.Apply(GetSelfSkills(body));
        skillApplied.Apply(partySkills);
        return skillApplied;
    }

    /// <summary>
    /// Keeps skills with no PartyPassiveSkill attribute, including those with no attributes at all;
    /// a null holder or null list gives an empty array.
    /// </summary>
    static SkillModel[] GetSelfSkills(IHasSkillList skillListHolder)
    {
        if (skillListHolder == null) {
            return new SkillModel[0];
        }

        var skills = skillListHolder.GetSkillModels();
        if (skills == null) {
            return new SkillModel[0];
        }

        return skills.Where(x => {
            return x.GetPassiveSkillAttributes().All(attr => (attr is SkillAttributes.PartyPassiveSkill == false));
        }).ToArray();
    }

    /// <summary>
    /// The opposite filter: keeps only skills that carry a PartyPassiveSkill attribute.
    /// </summary>
    static SkillModel[] GetPartySkills(IHasSkillList skillListHolder)
    {
        if (skillListHolder == null) {
            return new SkillModel[0];
        }

        var skills = skillListHolder.GetSkillModels();
        if (skills == null) {
            return new SkillModel[0];
        }

        return skills.Where(x => {
            return x.GetPassiveSkillAttributes().Any(attr => attr is SkillAttributes.PartyPassiveSkill);
        }).ToArray();
    }

    /// <summary>
    /// Gathers skills from each friend's weapon, head and body plus this character's own party
    /// skills, then keeps only those tagged PartyPassiveSkill, so a friend's self skills never
    /// reach this character.
    /// </summary>
    public static SkillModel[] GetPartySkills(CharaModel[] friends, WeaponModel weapon, HeadModel head, BodyModel body)
    {
        return (friends ?? new CharaModel[0])
            .SelectMany(x => {
                var result = new List<SkillModel>();
                if (x.weapon != null && x.weapon.skills != null) {
                    // A friend's part with the same id as this character's part in that slot is
                    // skipped, because its party skills are already added below through
                    // GetPartySkills; with no own part, every friend skill is taken.
                    if (weapon == null || x.weapon.id != weapon.id) {
                        result.AddRange(x.weapon.skills);
                    }
                }
                if (x.head != null && x.head.skills != null) {
                    if (head == null || x.head.id != head.id) {
                        result.AddRange(x.head.skills);
                    }
                }
                if (x.body != null && x.body.skills != null) {
                    if (body == null || x.body.id != body.id) {
                        result.AddRange(x.body.skills);
                    }
                }
                return result;
            })
            .Concat(GetPartySkills(weapon))
            .Concat(GetPartySkills(head))
            .Concat(GetPartySkills(body))
            .Where(x => x.GetPassiveSkillAttributes().Any(attr => attr is SkillAttributes.PartyPassiveSkill))
            .ToArray();
    }
}
