/*
 * Drives the wolf's animator through paired Play and Stop methods, each of which sets or clears
 * one bool parameter looked up by name through AnimatorHashes. Some of these methods also clear
 * neighbouring flags. That stops the bite sequence (notice, move, bite) and the charge's
 * notice-then-charge from leaving two phases set at once. The duration constants time the waits in
 * the wolf states.
 */
using UnityEngine;

public class Logic_Wolf_Animation : CharacterAnimation {
	/// <summary>
	/// These strings double as bool parameter names. State_Wolf_Charge also passes the rush names
	/// to Animator.Play, and State_Wolf_Damage reads NormalDamage directly.
	/// </summary>
	public const string HASH_CHARGE = "Charge";
	public const string HASH_CHARGE_WAIT = "ChargeNotice";
	public const string HASH_BITE_WAIT = "BiteNotice";
	public const string HASH_BITE_MOVE = "BiteMove";
	public const string HASH_BITE = "Bite";
	public const string HASH_CORE_APPEAR = "Core";
	public const string HASH_DAMAGE = "NormalDamage";
	public const string HASH_RUSH_LEFT = "RushLeft";
	public const string HASH_RUSH_RIGHT = "RushRight";
	public const string HASH_HOWL = "Howl";
	public const string HASH_HOWL_WAIT = "HowlWait";
	
	/// <summary>
	/// Values are in seconds. State_Wolf_Bite waits the full 0.9 after biting, and
	/// State_Wolf_Charge waits one fifth of the charge wait, 0.2, twice.
	/// </summary>
	public const float DURATION_MOTION_BITE = 0.9f;
	public const float DURATION_MOTION_BITE_WAIT = 1f;
	public const float DURATION_MOTION_CHARGE_WAIT = 1f;
	public const float DURATION_MOTION_RUSH_TURN_CHANGE = 0.66f;
	public const float DURATION_MOTION_HOWL = 2.933f;

	public void PlayChargeWait() {
		CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_CHARGE_WAIT), true);
	}
	
	public void StopChargeWait() {
		CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_CHARGE_WAIT), false);
	}

	public void PlayCharge() {
		StopChargeWait();
		CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_CHARGE), true);
	}

	public void StopCharge() {
		CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_CHARGE), false);
	}

	public void PlayBite() {
		StopBiteMove();
		CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_BITE), true);
	}

	public void StopBite() {
		// Move and notice are cleared as well, so ending a bite at any phase leaves no bite flag
		// set.
		StopBiteMove();
		StopBiteWait();
		CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_BITE), false);
	}

	public void PlayBiteMove() {
		StopBiteWait();
		CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_BITE_MOVE), true);
	}

	public void StopBiteMove() {
		CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_BITE_MOVE), false);
	}
	
	public void PlayBiteWait() {
		CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_BITE_WAIT), true);
	}
	
	public void StopBiteWait() {
		CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_BITE_WAIT), false);
	}

	public void PlayCoreAppear() {
		CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_CORE_APPEAR), true);
	}

	public void StopCoreAppear() {
		CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_CORE_APPEAR), false);
	}

	public void PlayRushLeft() {
		CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_RUSH_LEFT), true);
	}

	public void StopRushLeft() {
		CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_RUSH_LEFT), false);
	}

	public void PlayRushRight() {
		CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_RUSH_RIGHT), true);
	}

	public void StopRushRight() {
		CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_RUSH_RIGHT), false);
	}

	public void PlayHowl() {
		CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_HOWL), true);
	}

	public void StopHowl() {
		CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_HOWL), false);
	}
}
