/// <summary>
/// Four filter modes as plain values; nothing here attaches behavior to them.
/// </summary>
public enum ELEMENT_FILTER_TYPE
{
    ALL,
    CAN_EQUIP,
    CAN_EVOLVE,
    NOT_HAVE,
}
