using System.Linq;

/// <summary>
/// The resources of every character kind, loaded as one asset.
/// </summary>
public class CharacterResourceList : StageObjectResourceList<CharacterResource>
{
	/// <summary>The resource of the id and variation, else the id's first one.</summary>
	public CharacterResource GetResource(int id, int variation)
	{
		return GetResources(id).FirstOrDefault(r => r.Variation == variation) ?? GetResource(id);
	}
}
