/// <summary>
/// Small helpers shared by the UI code.
/// </summary>
public static class Util
{
	/// <summary>
	/// True for a missing reference and for an engine object that has been destroyed.
	/// </summary>
	public static bool IsNull(UnityEngine.Object obj)
	{
		return obj == null;
	}
}
