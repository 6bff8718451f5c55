/*
 * Spread boomerang that fires six projectiles, 60 degrees apart.
 */
using UnityEngine;

public class SlingSkill_SixSpreadBoomerang : SlingSkill_SpreadBoomerang
{
	protected override int COUNT { get { return 6; } }
}
