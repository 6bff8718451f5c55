// Part of the engine stand-in: engine types that only the plug-in stand-ins use.
namespace UnityEngine
{
	// Edge widths of a box (the unstretched edges of a nine-sliced sprite).
	public class RectOffset
	{
		public int left, right, top, bottom;
	}
}
