/// <summary>
/// Extra effects of an attack besides its damage: skill gauge damage and combo decrease.
/// </summary>
public class AttackParam
{
    public int spDamage;
    public int decreaseCombo;
    public int decreaseComboRate;
}
