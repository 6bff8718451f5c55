/// <summary>
/// Kinds of login bonus object the screen shows: an item, a piece of equipment or an element.
/// </summary>
public enum BONUS_KIND
{
    ITEM,
    EQUIPMENT,
    ELEMENT,
}
