/// <summary>
/// Result of one damage calculation: the base damage and the extra combo damage on top of it.
/// </summary>
public struct DamageResult
{
    public long BaseDamage;
    public long ComboDamage;
    public bool IsCritical;

    /// <summary>Damage without the combo part; the combo part is handed on beside it.</summary>
    public long Damage { get { return BaseDamage; } }
}
