/// <summary>
/// Reservation type with one value, DEFAULT at zero.
/// </summary>
public enum RESERVATION_TYPE
{
    DEFAULT,
}
