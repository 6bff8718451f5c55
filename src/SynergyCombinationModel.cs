/*
 * Response model holding two integer material values, base and pair.
 */
using System;
[Serializable]
public class SynergyCombinationModel : BaseModel<SynergyCombinationModel>
{
	public int baseMaterial;
	public int pairMaterial;
}
