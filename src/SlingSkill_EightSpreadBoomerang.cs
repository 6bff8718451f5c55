/*
 * Spread boomerang that fires eight projectiles, 45 degrees apart.
 */
using UnityEngine;

public class SlingSkill_EightSpreadBoomerang : SlingSkill_SpreadBoomerang
{
	protected override int COUNT { get { return 8; } }
}
