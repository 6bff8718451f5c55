/// <summary>
/// The icon shown for a kind of buff or debuff; parsed from the icon's name.
/// </summary>
public enum BUFF_ICON_TYPE
{
    ATTACK_BUFF,
    ATTACK_DEBUFF,
    DEFENSE_BUFF,
    DEFENSE_DEBUFF,
    SPEED_BUFF,
    SPEED_DEBUFF,
}
