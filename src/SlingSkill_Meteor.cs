/*
 * A throw-object skill that uses the big fire meteor effect and the cosmo background, passing
 * ground-hit handling straight to the base class.
 */
using UnityEngine;
using Linear = System.Linq.Enumerable;

public class SlingSkill_Meteor : SlingSkill_ThrowObject
{
	public override string EFFECT_WORLD_PATH
	{
		get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; }
	}

	protected override string EFFECT_PATH
	{
		get { return "Effects/Sling_Skill/prefab/fire_Meteor_big"; }
	}
	
	protected override void CreateHitGroundEffect(Vector3 hit_pos)
	{
		base.CreateHitGroundEffect(hit_pos);
	}
}
