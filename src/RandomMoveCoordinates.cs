/// <summary>
/// Chooses no axes, a pair of axes, or XYZ for random movement.
/// </summary>
public enum RandomMoveCoordinates
{
	None,
	XY,
	XZ,
	YZ,
	XYZ
}
