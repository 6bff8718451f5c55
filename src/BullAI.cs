/*
 * Bull AI that, on each Play, aims at the point where the bull's ray meets a wall and queues a
 * BullSkillAttackOperation carrying that point; the owner is cached in Awake.
 */
using UnityEngine;


/// <summary>
/// 雄牛敵AI
/// </summary>
public class BullAI : MonoBehaviour, ICharacterAI
{

    private Bull _owner;

    #region method

    // Bullの行動を決定し実行する
    public void Play()
    {
		Vector3 targetPoint;
		// When no wall is hit, the bull's own position becomes the target point.
		if (!AIUtil.IntersectsWithWall(_owner.GetRay(), _owner.Radius, out targetPoint))
		{
			targetPoint = _owner.CacheTrans.position;
		}

        _owner.Operator.ExecuteOperations(new BullSkillAttackOperation() { TargetPoint = targetPoint });
	}
    #endregion

    #region MonoBehaviour methods

    private void Awake()
    {
        _owner = this.GetComponent<Bull>(true);
    }

    #endregion
}
