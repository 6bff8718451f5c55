/*
 * Revives a friendly NPC in a free spot and queues tutorials when its turn starts.
 */
using System.Linq;
namespace SRPG
{
	public class Logic_FriendlyHumanNPC_Status : Logic_Character_Status, ITurnStartHandler
	{
		public Logic_FriendlyHumanNPC_Status ()
		{
		}

		public void Revive ()
		{
			var stageObjct = StageObjectUtils.StageObjectsIntersectsWith(Owner.GetSphere());
			// The owner moves only when its sphere overlaps another stage object, to the nearest
			// placeable grid point; with none, FirstOrDefault yields Vector3.zero.
			if (stageObjct.Where(obj=>obj != Owner).Any()) {
				var places = AIUtil.GridPointsSpherePlacable (Singleton<Stage>.I, 1f, Owner.Radius)
					.Select(point => new{ point, sqrDistance = (point - Owner.CacheTrans.position).sqrMagnitude })
						.OrderBy(a=>a.sqrDistance)
						.Select(a=>a.point);
				
				Owner.CacheTrans.position = places.FirstOrDefault ();
			}
			// Revival restores full HP, the full HP ring, WAIT, the animator's live pose, the
			// active object and its collider.
			Owner.Status.HP = Owner.Status.MaxHP;
			Owner.Status.IsDie = false;

			Owner.UI.HpRing.SetHPImmediate (1f);
			Owner.State.Change (Logic_Character_State.STATE.WAIT, true);

			Owner.CacheAnimator.SetBool (AnimatorHashes.GetHash ("Dead"), false);

			gameObject.SetActive (true);
			Owner.UI.SetAttackBaseEffect (false);
			Owner.CacheCollider.enabled = true;
		}

		#region ITurnStartHandler implementation
		public void OnTurnStart ()
		{
			// NPC-turn tutorials for the current phase are queued only outside co-op and outside
			// the first battle.
			if(!Singleton<DataTransferManager>.I.CoopMode && 
				!Singleton<DataTransferManager>.I.IsFirstBattle) {
				
				Singleton<TutorialManager>.I.EnqueueEnabledTargetPointTutorials(Singleton<BattleManager>.I.CurrentPhaseId,
				                                                                               Singleton<BattleManager>.I.CurrentPhaseData.ExtraCount, 
				                                                                               BattleTutorialPoint.NPCTurn);
			}
		}
		#endregion
	}
}
