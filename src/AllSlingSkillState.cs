/*
 * Sling skill state whose timer is shared through AllSlingSkillManager. Only the controllable
 * player ticks that timer, and only the room owner or a solo game can see it expire or end the
 * skill for everyone.
 */
using UnityEngine;

public class AllSlingSkillState : SlingSkillStateBase
{
	private static Logger _logger = Logging.GetLogger("root.all-sling");

	protected override bool IsExpired {
		get {
			// In coop, a guest's IsExpired stays false however low the shared timer gets.
			return (Singleton<DataTransferManager>.I.LobbyModel.isOwner || !Singleton<CoopManager>.I.IsCoop)
				&& AllSlingSkillManager.I.AllSlingTimer <= 0f;
		}
	}

	protected override bool ContinueWhilePulling {
		get {
			/* 引っ張っている時間はタイマーは進めない */
			return false;
		}
	}

	protected override void TickTimer () {
		if (Singleton<CoopManager>.I.IsControllablePlayer(Owner.Id)) {
			AllSlingSkillManager.I.AllSlingTickTimer();
		}
	}

	/* オーナーかシングルプレイの時だけ終了が伝播され、全ユーザーのスキルが止まる */
	protected override bool TryFinish () {
		if ((Singleton<DataTransferManager>.I.LobbyModel.isOwner && Singleton<CoopManager>.I.IsControllablePlayer(Owner.Id)) || !Singleton<CoopManager>.I.IsCoop) {
			AllSlingSkillManager.I.EndAllSlingSkill(true);
			return true;
		}
		return false;
	}
}
