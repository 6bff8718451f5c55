/// <summary>
/// Request states with explicit values, NONE 0 through ERROR 4.
/// </summary>
public enum RequestStatus
{
    NONE        = 0,
    CONNECTING  = 1,
    TIMED_OUT   = 2,
    SUCCEEDED   = 3,
    ERROR       = 4,
}
