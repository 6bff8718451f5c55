/// <summary>
/// A damage state; the knock-back of the hit is handed to it before the damage is taken.
/// </summary>
public interface ICharacterDamageState
{
    KnockBackParameter KnockBackParameter { get; set; }
}
