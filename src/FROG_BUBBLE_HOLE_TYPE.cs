/// <summary>
/// The frog's three bubble holes, top to bottom; the scatters pick one with Random.Next(3).
/// </summary>
public enum FROG_BUBBLE_HOLE_TYPE
{
	TOP,
	MIDDLE,
	BOTTOM,
}
