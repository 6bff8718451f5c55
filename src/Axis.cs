/// <summary>
/// An axis of a Vector3; the value is the component index (x 0, y 1, z 2).
/// </summary>
public enum Axis
{
	X,
	Y,
	Z,
}
