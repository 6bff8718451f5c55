/// <summary>
/// Attribute of an attack. The value is also the slot of its resistance in ResistAttributesParameter.
/// </summary>
public enum AttackAttributes
{
    Unknown = -1,
    None = 0,
    Slash,
    Thrust,
    Blow,
    Crush,
    Magic,
    Fire,
    Ice,
    Thunder,
    Wind,
    Shine,
    Dark,
    Gravity,
    Link,
    Counter,
    Muteki,
    MAX_NUM
}
