/// <summary>
/// Where an AutoSet field looks for its object.
/// </summary>
public enum AutoSetSearchType
{
	Parent,
	SceneAll,
}
