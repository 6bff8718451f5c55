/// <summary>
/// Transfer data names at 0 and 1, then DEBUG_WEBSOCK at 2.
/// </summary>
public enum TRANSFER_DATA_NAME
{
	USER_BATTLE_DATA = 0x00,
	PARAMETER_INDEX = 0x01,
    DEBUG_WEBSOCK,
}
