/*
 * Concrete list asset type that binds StageObjectResourceList to GimmickResource entries.
 */
using UnityEngine;

public class GimmickResourceList : StageObjectResourceList<GimmickResource>
{
	public GimmickResourceList()
	{

	}
}
