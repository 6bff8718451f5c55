using UnityEngine;

public class SlingSkill_ThreeSpreadBoomerang : SlingSkill_SpreadBoomerang
{
	protected override int COUNT { get { return 3; } }
}
