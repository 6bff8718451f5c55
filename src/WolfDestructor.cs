/*
 * Breaks the wolf apart in three levels as it takes damage. After each hit on a living wolf,
 * normalized HP below 0.75, 0.5 or 0.25 raises the level to 1, 2 or 3. Each new level resets the
 * resistances to their defaults and lowers them all by that level's amount. It also hides the part
 * groups up to that level and scatters 4, 6 or 10 souls. The level is saved as a restorable field,
 * and OnRestored reapplies the looks and resistances without scattering souls.
 */
using System.Linq;
using UnityEngine;

[RestorableClass]
public class WolfDestructor : MonoBehaviour, ICharacterDamageHandler, IRestorationHandler
{
    protected Wolf Owner;
    [RestoreField("wolf-destruct-level")]
    int level;

    void ICharacterDamageHandler.OnCharacterDamage(CharacterBase target, int damage, AttackAttributes attackAttributes, CharacterBase attacker = default(CharacterBase), DAMAGE_FLAGS flags = DAMAGE_FLAGS.NONE)
    {
        // No breakage is applied once the wolf has no HP left.
        if (Owner.Status.HP <= 0)
        {
            return;
        }
        UpdateDestructionLevel();
    }

    public Transform LevelOneParts { get { return Owner.CacheTrans.FindChildByName("LevelOneParts"); } }
    public Transform LevelTwoParts { get { return Owner.CacheTrans.FindChildByName("LevelTwoParts"); } }
    public Transform LevelThreeParts { get { return Owner.CacheTrans.FindChildByName("LevelThreeParts"); } }

    public void OnRestored()
    {
        // Restoring reapplies the resistances and hidden parts but scatters no souls; any level
        // outside 1–3 changes nothing.
        switch (level)
        {
            case 0:
                break;
            case 1:
                SetDestructionLevelOne();
                break;
            case 2:
                SetDestructionLevelTwo();
                break;
            case 3:
                SetDestructionLevelThree();
                break;
        }
    }

    void Awake()
    {
        Owner = UnityUtils.GetComponent<Wolf>(this, true);
    }

    void UpdateDestructionLevel()
    {
        var normalizedHpRate = Owner.Status.NormalizedHP;
        // The highest level is tested first, so a single hit that drops HP from 80% to 20% jumps
        // straight to level 3 and scatters 10 souls; levels 1 and 2 and their souls are then never
        // triggered.
        if (normalizedHpRate < 0.25f && level < 3)
        {
            SetDestructionLevelThree();
            ScatterWolfSouls(10);
        }
        else
        if (normalizedHpRate < 0.50f && level < 2)
        {
            SetDestructionLevelTwo();
            ScatterWolfSouls(6);
        }
        else
        if (normalizedHpRate < 0.75f && level < 1)
        {
            SetDestructionLevelOne();
            ScatterWolfSouls(4);
        }
    }

    void ScatterWolfSouls(int count)
    {
        // Souls are scattered on random placeable points of radius 1 around the wolf, so fewer
        // than count appear when fewer points qualify.
        var points = Owner.GetRandomPoints(count, 1);
        Owner.Operator.ExecuteOperations(
            new WolfSoulScatterOperation() { TargetPoints = points.ToArray() }
        );
    }

    void SetDestructionLevelOne()
    {
        level = 1;
        SetLevelOneResist();
        DeactiveParts(LevelOneParts);
    }

    void SetDestructionLevelTwo()
    {
        level = 2;
        SetLevelTwoResist();
        DeactiveParts(LevelOneParts, LevelTwoParts);
    }

    void SetDestructionLevelThree()
    {
        level = 3;
        SetLevelThreeResist();
        DeactiveParts(LevelOneParts, LevelTwoParts, LevelThreeParts);
    }

    /// <summary>
    /// These are overridable per-level offsets. The base values drop all resistances by 101, 127
    /// and 178 at levels 1, 2 and 3.
    /// </summary>
    protected virtual void SetLevelOneResist()
    {
        AddAllResist(-101);
    }

    protected virtual void SetLevelTwoResist()
    {
        AddAllResist(-127);
    }

    protected virtual void SetLevelThreeResist()
    {
        AddAllResist(-178);
    }

    void AddAllResist(int value)
    {
        // Resetting to the defaults first makes the result depend only on the defaults and the
        // current level's offset, not on the offsets of earlier levels.
        Owner.ResistChanger.RestoreToDefaultResist();
        Owner.ResistChanger.AddAllResist(value);
    }

    protected void DeactiveParts(params Transform[] parts)
    {
        // Null or destroyed transforms, such as a part group the model lacks, are skipped.
        foreach (var part in parts.Where(x => x))
        {
            part.gameObject.SetActive(false);
        }
    }
}
