/// <summary>
/// What the all-sling lower panel shows (see AllSlingLowerUI).
/// </summary>
public enum AllSlingLowerUIMode
{
	None,
	StartButton,
	CoopPointBars,
}
