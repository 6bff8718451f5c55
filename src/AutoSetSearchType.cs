/// <summary>
/// Where AutoSet looks for the object a field is filled with.
/// </summary>
public enum AutoSetSearchType
{
	Children,
	Parent,
	SceneAll,
}
