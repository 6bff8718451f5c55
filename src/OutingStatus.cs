/// <summary>
/// Explicit values 0 to 2; READY is also the default value.
/// </summary>
public enum OutingStatus
{
	// 準備中
	READY = 0x00,
	// おでかけ中
	OUTING = 0x01,
	// 到着済み
	ARRIVE = 0x02,
}
