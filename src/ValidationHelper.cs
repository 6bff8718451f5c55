/// <summary>
/// Checks that a string's length lies between min and max inclusive, counting null as length 0.
/// </summary>
public static class ValidationHelper
{
	/// <summary>
	/// 最小値と最大値の間に入っているか
	/// </summary>
	public static bool CheckLength(string s, int min, int max) {
		int length = 0;
		if(s == null) {
			length = 0;
		} else {
			length = s.Length;
		}
		return (min <= length && length <= max);
	}
}
